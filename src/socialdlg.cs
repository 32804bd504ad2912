/*
 * Dialog whose buttons open fixed social-media pages through Application.OpenURL and whose close
 * button hides the dialog object.
 */
using UnityEngine;

public class socialdlg : MonoBehaviour {



    void Start()
    {

    }


    public void btnClose()
    {
        this.gameObject.SetActive(false);
    }

    public void btnOpen_FacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/examplegamepage/");
    }

    public void btnOpen_VkontaktePage()
    {
        Application.OpenURL("https://vk.com/examplegamepage");
    }

    public void btnOpen_InstagramPage()
    {
        Application.OpenURL("https://www.instagram.com/examplegamepage/");
    }

    public void btnOpen_YoutubePage()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }


}
