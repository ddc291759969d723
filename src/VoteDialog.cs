using UnityEngine;

public class VoteDialog : MonoBehaviour
{
    public bool PlayerHasVoted()
    {
        return PlayerPrefs.GetInt("player_voted", 0) == 1;
    }

    public void ShowVoteDialog()
    {
        gameObject.SetActive(true);
    }

    // The rate button: the vote is kept, so later wins show the interstitial again.
    public void Vote()
    {
        PlayerPrefs.SetInt("player_voted", 1);
        PlayerPrefs.Save();
        gameObject.SetActive(false);
    }
}
