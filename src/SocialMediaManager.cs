/*
 * Singleton that hands links to the platform through Application.OpenURL. It opens a score share
 * page filled with a localized message, and fixed social pages.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SocialMediaManager : MonoBehaviour 
{
    private static SocialMediaManager instance = null;

    public static SocialMediaManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(SocialMediaManager)) as SocialMediaManager;
            if (instance == null)
            {
                instance = new GameObject("SocialMediaManager").AddComponent<SocialMediaManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
        }
        return instance;
    }

    public void ShowTwitterInterface()
    {
        string tweetContent = null;

        LocalizationManager localizationManager = LocalizationManager.GetInstance();

        int tweetIndex = 0;

        List<string> tweetScores = new List<string>();

        // Templates are read from the keys TWITTERSCORE_0, TWITTERSCORE_1 and onward, and the scan
        // stops at the first missing index, so the numbering must have no gaps.
        while (localizationManager.HasKey("TWITTERSCORE_" + tweetIndex.ToString()))
        {
            tweetScores.Add(localizationManager.GetStringForKey("TWITTERSCORE_" + tweetIndex.ToString()));

            tweetIndex++;
        }

        // Random.Range with ints excludes the upper bound, so every collected template can be
        // picked.
        string tweetScore = tweetScores[UnityEngine.Random.Range(0, tweetScores.Count)];

        // The template's {0} placeholder receives the current score.
        tweetContent = String.Format(tweetScore, Player.GetInstance().mScore.score.ToString());

        tweetContent += " http://game-links.example/android ";

        string captionText = "http://twitter.com/share?text=";

        // The whole message, link included, is escaped before joining, so it forms one query
        // value.
        tweetContent = Uri.EscapeDataString(tweetContent);

        captionText += tweetContent;
        
        Application.OpenURL(captionText);
    }

    public void OpenFacebookURL()
    {
        Application.OpenURL("http://game-links.example/facebook");       
    }

	public void OpenTwitterPage()
	{
		Application.OpenURL ("http://game-links.example/twitter");
	}
}
