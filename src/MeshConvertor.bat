@echo off
rem MeshConvertor.bat script inputFolder inputFormat outputFolder outputFormat meshlabFolder name
rem Sits in the MeshLab folder, beside meshlabserver.exe: converts every mesh of the input format in
rem the input folder into the output folder and format with the filter script, one after the other.
for %%f in ("%~2\*.%3") do "%~6\meshlabserver.exe" -i "%%~ff" -o "%~4\%%~nf.%5" -s "%~1"
