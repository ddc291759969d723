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
}
