using System;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Mirrors a static string onto a UI label so any script can show text without holding a reference.
/// </summary>
public class DebugLogGUI : MonoBehaviour
{

    public static String message;
    public Text gui;

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        // Copied every frame, so a change to message appears on the next frame.
        gui.text = message;
    }
}
