// Does the Unity player's part for the scene: builds its objects, sends Start, then turns typed
// lines into clicks and field edits.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public CanvasManager Canvas = new CanvasManager();
    public MeshConvertor Convertor = new MeshConvertor();
    // Every engine object that the scene sets on the two scripts, by the name of its field.
    public Dictionary<string, object> References = new Dictionary<string, object>();

    public Scene()
    {
        MonoBehaviour[] behaviours = { Canvas, Convertor };
        foreach (MonoBehaviour behaviour in behaviours)
        {
            foreach (FieldInfo field in behaviour.GetType().GetFields())
            {
                if (field.FieldType.Assembly != typeof(GameObject).Assembly) continue;
                References[field.Name] = Activator.CreateInstance(field.FieldType);
                field.SetValue(behaviour, References[field.Name]);
            }
        }
        // As Unity does, Start goes out once every reference is set; it is private, so it is found by name.
        foreach (MonoBehaviour behaviour in behaviours)
        {
            behaviour.GetType().GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(behaviour, null);
        }
    }

    // A button's name clicks it; a field's name followed by text sets the field to the rest of the line.
    public void Type(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2);
        object target;
        References.TryGetValue(words[0], out target);
        if (target is Button) ((Button)target).onClick.Invoke();
        else if (target is InputField) ((InputField)target).text = words.Length > 1 ? words[1] : "";
        else Console.WriteLine("No button or field is named " + words[0]);
    }

    public void Print()
    {
        foreach (KeyValuePair<string, object> reference in References)
        {
            if (reference.Value is InputField) Console.WriteLine(reference.Key + ": " + ((InputField)reference.Value).text);
        }
        Console.WriteLine("Function_Email: " + (Canvas.Function_Email.active ? "shown" : "hidden"));
    }

    static void Main()
    {
        Scene scene = new Scene();
        scene.Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // As Unity's event system does, an exception from a click is logged and the player goes on.
            try { scene.Type(line); }
            catch (Exception e) { Console.WriteLine(e); }
            scene.Print();
        }
    }
}
