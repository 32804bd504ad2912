/*
 * Listens to its Button. On click it waits for the end of the frame, reads the whole screen into
 * an RGB24 texture and then destroys that texture. The listener is added in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


namespace UI
{
    public class SharedBtn : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void Update()
        {

        }


        void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }

        void OnClick()
        { 
            StartCoroutine(SaveScreenshot());
        }
 
 
        IEnumerator SaveScreenshot()
        {
            // Waiting lets rendering finish before ReadPixels copies the frame.
            yield return new WaitForEndOfFrame(); 
 
            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply(); 
            Destroy(tex);
        }
    }
}
