/*
 * Keeps a timestamped on-screen log of the 30 newest messages, newest first, and shows or hides it
 * by shifting the object 1000 units along x. It writes one first entry and starts hidden.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class OnScreenLog : InfrastructureComponentMonoBehaviour
{
    // user configuration
    public GUIText guiText; 
    private float OFFSET = 1000f;
    private int MAXTEXT = 30;


    private bool visible = true;
    private List<string> strList = new List<string>();

    public override void OnAwake()
    {
        if (RootStart.Instance != null)
        {
            transform.parent = RootStart.Instance.transform;
        }


        SetVisible(false);

        AddText("OnScreenLog V0");
    }

    private void Update()
    {
    }

    public void AddText(string str)
    {
        if (strList.Count >= MAXTEXT)
        {
            // At 30 entries the last and oldest entry is dropped before the new one goes in at the
            // top.
            strList.RemoveAt(strList.Count - 1);
        }
        strList.Insert(0, DateTime.Now.ToString()+"    "+str);

        guiText.text = GenerateLogText();
    }

    private string GenerateLogText()
    {
        string str = String.Empty;

        foreach (string s in strList)
        {
            str = str + s + "\n";
        }

        return str;
    }

    public void SetVisible(bool flag)
    {
        // Returning early on an unchanged flag keeps the shifts paired, so the object never drifts
        // by 2000.
        if (visible == flag) return;
        visible = flag;
        if (visible)
        {
            transform.Translate(-OFFSET, 0, 0);
        }
        else
        {
            transform.Translate(OFFSET, 0, 0);
        }
    }
}
