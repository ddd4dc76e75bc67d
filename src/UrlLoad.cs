/*
 * Records a "Website" analytics event, then opens the URL stored in the website field.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class UrlLoad : MonoBehaviour {

    public string website;

    //--- Load The Specific Website Url ---\\
    public void LoadURL()
    {
        Analytics.CustomEvent("Website");
        Application.OpenURL(website);
    }
}
