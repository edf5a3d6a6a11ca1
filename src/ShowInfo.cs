/*
 * Collects messages into one static string, newest first, and draws it as large red text.
 */
using UnityEngine;

public class ShowInfo : MonoBehaviour {

    private static string info;

    public static void ShowMsg(string msg) {
        info = msg + "\n" + info;
    }

     void OnGUI() {
        GUIStyle style2 = new GUIStyle { fontSize = 30 };
        style2.normal.textColor = Color.red;
        GUILayout.Label(info, style2);
    }
}
