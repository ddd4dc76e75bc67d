/*
 * Shows either the remove-ads and restore buttons or a thank-you panel, according to the PaidApp
 * value saved in PlayerPrefs. Start writes 0 when the key is missing, starts the banner when a
 * saved 0 is found and hides it for 1. RemoveAds saves 1 and switches to the paid view.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class PaymentManager : MonoBehaviour
{
    public GameObject removeAds;
    public GameObject thanksForSupport;
    public GameObject restorePurchases;

    private AdManager adManager;

    // Start is called before the first frame update
    void Start()
    {
        // First install so no ads removed
        if (!PlayerPrefs.HasKey("PaidApp"))
        {
            // Writing 0 makes the next launch take the unpaid branch below.
            PlayerPrefs.SetInt("PaidApp", 0);

            removeAds.SetActive(true);
            thanksForSupport.SetActive(false);
            restorePurchases.SetActive(true);
        }

        // Check if ads bought
        else if (PlayerPrefs.GetInt("PaidApp") == 0)
        {
            removeAds.SetActive(true);
            thanksForSupport.SetActive(false);
            // AdManager is looked up only in this branch, so adManager stays null on a first
            // install or a paid app.
            adManager = FindObjectOfType<AdManager>();
            StartCoroutine(adManager.ShowBannerWhenReady());
        }

        else if (PlayerPrefs.GetInt("PaidApp") == 1)
        {
            thanksForSupport.SetActive(true);
            removeAds.SetActive(false);
            restorePurchases.SetActive(false);
            Advertisement.Banner.Hide(true);
        }
    }

    // Control the Ad removal
    public void RemoveAds()
    {
        // Both branches end the same way: the flag becomes 1 and the paid view is shown, whether
        // or not the key existed.
        if (!PlayerPrefs.HasKey("PaidApp"))
        {
            PlayerPrefs.SetInt("PaidApp", 1);

            thanksForSupport.SetActive(true);
            removeAds.SetActive(false);
            restorePurchases.SetActive(false);
            Advertisement.Banner.Hide(true);
        }
        else
        {
            PlayerPrefs.SetInt("PaidApp", 1);

            thanksForSupport.SetActive(true);
            removeAds.SetActive(false);
            restorePurchases.SetActive(false);
            Advertisement.Banner.Hide(true);
        }
    }

    public void DeletePrefs()
    {
        // Clears every saved PlayerPrefs key, not only PaidApp, so the next Start treats the app
        // as a first install.
        PlayerPrefs.DeleteAll();
        removeAds.SetActive(true);
        thanksForSupport.SetActive(false);
        restorePurchases.SetActive(true);
    }
}
