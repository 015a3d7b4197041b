/*
 * Passes the URL field to Application.OpenURL when Open is called, for example from a button
 * event.
 */
using UnityEngine;

namespace EVBERO.Runtime.UI.Main_Menu
{
    public class OpenURL : MonoBehaviour
    {
        public string URL;

        public void Open()
        {
            Application.OpenURL(URL);
        }
    }
}
