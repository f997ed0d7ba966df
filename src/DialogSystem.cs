/*
 * Shows dialogs from an XML asset, with each child element as one line, in the canvas text. Return
 * or MoveToNextLine advances the dialog. Running past the last line hides the canvas, re-enables
 * every PlayerMovement and runs the completion callback once.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Xml.Linq;
using UnityEngine.UI;

public class DialogSystem : MonoBehaviour
{
    public TextAsset XmlAsset;
    public Canvas DialogsCanvas;

    private XDocument xml;
    private XElement currDialog;
    private int lineIdx;

    private Action onCompleted;

    // Use this for initialization
    void Start()
    {
        xml = XDocument.Parse(XmlAsset.text);
        HideDialog();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return))
            MoveToNextLine();
    }

    public void ShowDialog(string id, bool freezePlayer = false, Action onCompleted = null)
    {
        // Takes the first root child whose Id attribute equals id; an unknown id clears the
        // current dialog but leaves the canvas as it is.
        currDialog = xml.Root.Elements().FirstOrDefault(e => e.Attribute("Id").Value == id);
        if (currDialog == null)
            return;

        if (freezePlayer)
        {
            foreach (var player in FindObjectsOfType<PlayerMovement>())
                player.enabled = false;
        }

        this.onCompleted = onCompleted;

        DialogsCanvas.enabled = true;
        lineIdx = -1;
        MoveToNextLine();
    }

    public void HideDialog()
    {
        currDialog = null;
        DialogsCanvas.enabled = false;
        foreach (var player in FindObjectsOfType<PlayerMovement>())
            player.enabled = true;

        if (onCompleted != null)
        {
            onCompleted();
            onCompleted = null;
        }
    }

    public void MoveToNextLine()
    {
        if (currDialog == null)
            return;

        // Skip walks from the first line every time, so reaching line n takes n steps.
        var line = currDialog.Elements().Skip(++lineIdx).FirstOrDefault();
        if (line == null)
        {
            HideDialog();
            return;
        }

        DialogsCanvas.GetComponentInChildren<Text>().text = line.Value;
    }
}
