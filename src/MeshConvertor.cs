/*
 * Runs an external mesh conversion batch job from a small window of text fields for folders,
 * formats, a server folder and a script path. Start fills the fields with built-in defaults, and
 * then DefaultPath.xml in the current directory overrides them if that file exists. The run button
 * makes sure the output folder exists, builds a quoted seven-argument command line from the
 * fields, and starts MeshConvertor.bat in the server folder. The save button writes the fields
 * back to the same XML file in the layout that loading reads.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using System.IO;
using System.Xml;

public class MeshConvertor : MonoBehaviour
{

    public enum WorkingDriver
    {
        C,
        D,
        E,
        F,
        L
    }

    public enum MeshFormat
    {
        obj,
        ply
    }

    public string InputFolder;
    public MeshFormat InputFormat;

    public string OutputFolder;
    public MeshFormat OutputFormat;

    public bool isPoisson;

    public InputField iFolder;
    public InputField oFolder;
    public InputField iFormat;
    public InputField oFormat;
    public InputField serverPath;
    public InputField XMLScriptPath;

    public Toggle isPoisson_toggle;

    public Button run_button;
    public Button SavePath_button;
    [HideInInspector]
    public string MeshlabServerPath;

    // Use this for initialization
    void Start()
    {
        Screen.SetResolution(520, 410, false);
        run_button.onClick.AddListener(Invoke_MeshConvertor_UI);
        SavePath_button.onClick.AddListener(UpdatePathToXMLFile);
        iFolder.text = @"D:\Desktop\OneKeyShoes\ExportedObj";
        oFolder.text = @"D:\Desktop\Poisson";
        iFormat.text = "obj";
        oFormat.text = "ply";
        serverPath.text = @"D:\Desktop\MeshLab";
        XMLScriptPath.text = @"D:\Desktop\MeshLab\ScreenedPoisson.mlx";
        // This runs after the defaults are set so that a saved file can replace them. It runs
        // before the copy below so that MeshlabServerPath gets the loaded value.
        GetPathFromXMLFile();
        MeshlabServerPath = serverPath.text;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void Invoke_MeshConvertor_UI()
    {
        // This runs outside the try, so an output path that cannot be created throws out of the
        // click handler. CreateDirectory also creates any missing parent folders.
        CheckOutputFolder(oFolder.text);
        Process process = null;
        try
        {
            string DriverLetter = @"Poisson";
            // Read at each click, so an edited server folder is used without a restart.
            MeshlabServerPath = serverPath.text;
            string XML_File_Name = XMLScriptPath.text;
            // Every path is wrapped in double quotes with its own quotes removed, so spaces
            // survive and no value can close its quotes early. Format fields keep only letters and
            // digits, so "o b.j" becomes "obj" and an empty field stays empty.
            string p2p_arg = "\"" + StripQuotes(XML_File_Name) + "\" \"" + StripQuotes(iFolder.text) + "\" " + KeepAlphanumeric(iFormat.text) + " \"" + StripQuotes(oFolder.text) + "\" " + KeepAlphanumeric(oFormat.text) + " \"" + StripQuotes(MeshlabServerPath) + "\" \"" + DriverLetter + "\"";
            UnityEngine.Debug.Log(MeshlabServerPath);
            UnityEngine.Debug.Log(p2p_arg);
            process = new Process();
            // The batch file name is relative, so it is expected to be in the server folder.
            process.StartInfo.WorkingDirectory = MeshlabServerPath;
            process.StartInfo.FileName = "MeshConvertor.bat";
            process.StartInfo.Arguments = p2p_arg;
            // Start returns once the job is launched; nothing here waits for the job or checks its
            // result.
            process.Start();
        }
        catch (System.Exception e)
        {
            // Any failure to build or start the process ends here, and only this fixed message is
            // logged.
            UnityEngine.Debug.Log("Error Ply 2 Obj!!!");
        }
        finally
        {
            // Dispose only releases this Process object; it does not stop the batch job that was
            // started.
            if (process != null) process.Dispose();
        }
    }

    /// <summary>
    /// Removing every double quote means the value cannot close its surrounding quotes. Null and
    /// empty are returned unchanged.
    /// </summary>
    private static string StripQuotes(string value)
    {
        if (string.IsNullOrEmpty(value)) return value;
        return value.Replace("\"", "");
    }

    /// <summary>
    /// char.IsLetterOrDigit also accepts non-ASCII letters. A null input comes back as null and
    /// adds nothing when concatenated.
    /// </summary>
    private static string KeepAlphanumeric(string value)
    {
        if (string.IsNullOrEmpty(value)) return value;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char ch in value)
        {
            if (char.IsLetterOrDigit(ch)) sb.Append(ch);
        }
        return sb.ToString();
    }


    private void CheckOutputFolder(string OutputFolder)
    {
        if (!Directory.Exists(OutputFolder))
        {
            Directory.CreateDirectory(OutputFolder);
        }
    }

    /// <summary>
    /// Each member maps to its own name; any other value, such as a cast integer, gives null.
    /// </summary>
    private string FormatEnum2String(MeshFormat mf)
    {
        switch (mf)
        {
            case MeshFormat.obj:
                return "obj";
            case MeshFormat.ply:
                return "ply";
            default:
                return null;
        }
    }

    /// <summary>
    /// Each member maps to its one-letter name, and any other value gives null.
    /// </summary>
    private string DriverEnum2String(WorkingDriver wd)
    {
        switch (wd)
        {
            case WorkingDriver.C:
                return "C";
            case WorkingDriver.D:
                return "D";
            case WorkingDriver.E:
                return "E";
            case WorkingDriver.F:
                return "F";
            case WorkingDriver.L:
                return "L";
            default:
                return null;
        }
    }

    private void GetPathFromXMLFile()
    {
        string fileName = System.Environment.CurrentDirectory + "\\DefaultPath.xml";
        // If no file is saved, the Start defaults stay in the fields.
        if (!File.Exists(fileName)) return;
        XmlDocument doc = new XmlDocument(); //創建一個XML文件類別
        // With a null resolver, Load does not fetch any external DTDs or entities that the file
        // refers to.
        doc.XmlResolver = null;
        using (StreamReader sr = new StreamReader(File.Open(fileName, FileMode.Open))) //將檔案讀成串流準備讀取
        {
            doc.Load(sr); //讀取剛剛的檔案內的內容
        }
        XmlNode DefaultPaths = doc.SelectSingleNode("/DefaultPaths"); //指到路徑
        // The root and all six children must be present, as UpdatePathToXMLFile writes them.
        // Otherwise SelectSingleNode returns null and the InnerText reads below throw.
        XmlNode iFolder_N = DefaultPaths.SelectSingleNode("iFolder");
        XmlNode oFolder_N = DefaultPaths.SelectSingleNode("oFolder");
        XmlNode iFormat_N = DefaultPaths.SelectSingleNode("iFormat");
        XmlNode oFormat_N = DefaultPaths.SelectSingleNode("oFormat");
        XmlNode serverPath_N = DefaultPaths.SelectSingleNode("serverPath");
        XmlNode XMLScriptPath_N = DefaultPaths.SelectSingleNode("XMLScriptPath");

        iFolder.text = iFolder_N.InnerText;
        oFolder.text = oFolder_N.InnerText;
        iFormat.text = iFormat_N.InnerText;
        oFormat.text = oFormat_N.InnerText;
        serverPath.text = serverPath_N.InnerText;
        XMLScriptPath.text = XMLScriptPath_N.InnerText;
    }


    /// <summary>
    /// This builds a new document on each click, and saving it replaces the whole file, so the file
    /// holds only the six current field texts.
    /// </summary>
    private void UpdatePathToXMLFile()
    {
        string fileName = System.Environment.CurrentDirectory + "\\DefaultPath.xml";
        XmlDocument xmlDoc = new XmlDocument();   //建立xml檔
        XmlElement xmlDeFaultPaths = xmlDoc.CreateElement("DefaultPaths"); //添加xml根目錄

        XmlElement xmlEle_iFolder = xmlDoc.CreateElement("iFolder");
        XmlElement xmlEle_oFolder = xmlDoc.CreateElement("oFolder");
        XmlElement xmlEle_iFormat = xmlDoc.CreateElement("iFormat");
        XmlElement xmlEle_oFormat = xmlDoc.CreateElement("oFormat");
        XmlElement xmlEle_serverPath = xmlDoc.CreateElement("serverPath");
        XmlElement xmlEle_XMLScriptPath = xmlDoc.CreateElement("XMLScriptPath");

        xmlEle_iFolder.InnerText = iFolder.text;
        xmlEle_oFolder.InnerText = oFolder.text;
        xmlEle_iFormat.InnerText = iFormat.text;
        xmlEle_oFormat.InnerText = oFormat.text;
        xmlEle_serverPath.InnerText = serverPath.text;
        xmlEle_XMLScriptPath.InnerText = XMLScriptPath.text;


        // Loading finds children by name, so their order here does not affect GetPathFromXMLFile.
        xmlDeFaultPaths.AppendChild(xmlEle_iFolder); //添加DefaultPaths根目錄(父節點)下的第一個孩子節點
        xmlDeFaultPaths.AppendChild(xmlEle_oFolder);
        xmlDeFaultPaths.AppendChild(xmlEle_iFormat);
        xmlDeFaultPaths.AppendChild(xmlEle_oFormat);
        xmlDeFaultPaths.AppendChild(xmlEle_serverPath);
        xmlDeFaultPaths.AppendChild(xmlEle_XMLScriptPath);

        xmlDoc.AppendChild(xmlDeFaultPaths); //添加 xml 文件的根目錄


        // InnerText escaped characters such as < and &, so field text reads back unchanged.
        xmlDoc.Save(fileName); //保存到 XML 檔案
    }
}
