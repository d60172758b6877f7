/*
 * Shows an on-screen debug button that uploads the text of one file to a remote server and reports
 * how the upload goes. CreateDebug builds a host GameObject and sets the file path and whether the
 * button is shown. OnGUI draws either the button or the current upload state. A click, from the
 * GUI or a direct call, starts CoroutineUploadFile, which pauses game time, posts the file, raises
 * the events, then restores time and destroys its own object. Pr_UploadingFile is the shared flag
 * that blocks a second upload and switches OnGUI from the button to the status label.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.Networking;

public class DebugSendToServer : MonoBehaviour
{

    /// <summary>
    /// True from the click until the upload coroutine ends; OnSendButtonClicked ignores clicks
    /// while it is set.
    /// </summary>
    public bool Pr_UploadingFile
    {
        get;
        internal set;
    }

    public En_DebugUploadState Pr_UploadState
    {
        get;
        internal set;
    }

    public bool Pr_ShowSendButton
    {
        get;
        set;
    }

    public string Pr_FilePath
    {
        get;
        internal set;
    }

    public event OnDebugSendToServerSendButtonClicked Ev_SendButtonClicked;
    public event OnDebugSendToServerSendStateChanged Ev_SendStateChanged;
    public event OnDebugSendToServerDestroy Ev_Destroy;

    public delegate void OnDebugSendToServerSendButtonClicked(DebugSendToServer vrpScript);

    public delegate void OnDebugSendToServerSendStateChanged(DebugSendToServer vrpScript, En_DebugUploadState vrpUploadState);

    public delegate void OnDebugSendToServerDestroy(DebugSendToServer vrpScript);

    /// <summary>
    /// Each call creates a separate host object, and the component destroys that object itself once
    /// its upload finishes.
    /// </summary>
    public static DebugSendToServer CreateDebug(bool vrpShowSendButton, string vrpFilePath)
    {
        var vrlSendDebug = new GameObject("UploadingFileDebug");
        var vrlSendToServerDebugScript = vrlSendDebug.AddComponent<DebugSendToServer>();
        vrlSendToServerDebugScript.Pr_ShowSendButton = vrpShowSendButton;
        vrlSendToServerDebugScript.Pr_FilePath = vrpFilePath;

        return vrlSendToServerDebugScript;
    }

    void OnGUI()
    {
        // The fixed 100-pixel height and 400-pixel minimum width are shared by the status label
        // and the button.
        GUILayoutOption[] vrlGUIOptions = new GUILayoutOption[3];
        vrlGUIOptions[0] = GUILayout.Height(100);
        vrlGUIOptions[1] = GUILayout.ExpandHeight(true);
        vrlGUIOptions[2] = GUILayout.MinWidth(400);

        GUILayout.Space(200);

        GUI.skin.label.normal.textColor = Color.red;
        GUI.skin.button.normal.textColor = Color.white;
        GUI.skin.label.fontSize = 40;
        GUI.skin.button.fontSize = 40;

        if (Pr_UploadingFile == true)
        {
            string vrlState = null;

            switch (Pr_UploadState)
            {
                // default falls through to InProgress, so a state with no case of its own is still
                // shown as InProgress.
                default:
                case En_DebugUploadState.InProgress:
                    vrlState = "InProgress";
                    break;

                case En_DebugUploadState.Error:
                    vrlState = "Error";
                    break;

                case En_DebugUploadState.Done:
                    vrlState = "Done";
                    break;
            }
            GUILayout.Label("UploadingFile " + vrlState, vrlGUIOptions);
        }
        else if (Pr_ShowSendButton && GUILayout.Button("SendData", vrlGUIOptions))
        {
            OnSendButtonClicked();
        }
    }

    public void OnSendButtonClicked()
    {
        // The flag is set before the event and the coroutine start, so repeated clicks start only
        // one upload.
        if (Pr_UploadingFile == false)
        {
            Pr_UploadingFile = true;

            InvokeEventClicked();
            StartCoroutine(CoroutineUploadFile(Pr_FilePath));
        }
    }

    private void InvokeEventClicked()
    {
        if (Ev_SendButtonClicked != null)
        {
            Ev_SendButtonClicked(this);
        }
    }

    private void InvokeEventStateChanged()
    {
        if (Ev_SendStateChanged != null)
        {
            Ev_SendStateChanged(this, Pr_UploadState);
        }
    }

    private void InvokeEventDestroy()
    {
        if (Ev_Destroy != null)
        {
            Ev_Destroy(this);
        }
    }

    IEnumerator CoroutineUploadFile(string vrpPath)
    {
        var vrlTimeScale = Time.timeScale;
        // Game time stops while uploading; the later waits use WaitForSecondsRealtime because
        // scaled waits would never finish with timeScale at zero.
        Time.timeScale = 0.0f;

        Pr_UploadState = En_DebugUploadState.InProgress;
        InvokeEventStateChanged();
        if (File.Exists(vrpPath))
        {
            var vrlFile = File.ReadAllText(vrpPath);

            WWWForm formData = new WWWForm();
            // The whole file is sent as text in a single form field named file.
            formData.AddField("file", vrlFile);

            UnityWebRequest www = UnityWebRequest.Post("https://debugger-server.example/upload/LEVP2017/", formData);
            yield return www.Send();

            if (www.isError)
            {
                Pr_UploadState = En_DebugUploadState.Error;

                Debug.Log(www.error);
            }
            else
            {
                Pr_UploadState = En_DebugUploadState.Done;

                Debug.Log("Form upload complete!");
            }

            InvokeEventStateChanged();

            // Keeps the final status on screen for three real seconds before the object is
            // removed.
            yield return new WaitForSecondsRealtime(3.0f);
        }
        else
        {
            Pr_UploadState = En_DebugUploadState.Error;
            Debug.LogError("File not exists" + vrpPath);

            yield return new WaitForSecondsRealtime(0.5f);


        }

        // Time scale goes back to the value saved at the start, not to 1, so a game that was
        // already slowed or paused stays that way.
        Pr_UploadingFile = false;
        Time.timeScale = vrlTimeScale;
        InvokeEventDestroy();

        // Destroy takes effect at the end of the frame; the handlers are cleared only after
        // Ev_Destroy has already been raised.
        Destroy(gameObject);
        Ev_Destroy = null;
        Ev_SendButtonClicked = null;
        Ev_SendStateChanged = null;
    }
}
