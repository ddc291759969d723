/*
 * Plays a slot-machine style roll over digit slots and builds a number from the digits as they
 * settle. Twice that number is added to the player's money, and the coins panel then fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class RandomCoins : MonoBehaviour
{
    public Text[] randomSlots;
    public Text totalRewardText;
    public Color notSetColor;
    public Color setColor;

    public AudioSource audioSource;
    public AudioClip coinRollSound;
    public AudioClip coinWinSound;

    public void GetCoinsValue()
    {
        StartCoroutine(randomizeCoins());
    }

    IEnumerator randomizeCoins()
    {
        int randomValue = 0;
        // Gives the first three slots the weights hundreds, tens and ones. Later slots get weight
        // 0 through integer division.
        int decimalModificator = 100;

        int totalReward = 0;
        totalRewardText.text = string.Empty;


        for (int i = 0; i < randomSlots.Length; i++)
        {
            randomSlots[i].color = notSetColor;
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < randomSlots.Length; i++)
        {
            // Each slot rolls for 80 steps of 0.016 s, about 1.3 s in all. Every step rerolls this
            // slot and every slot not yet settled, and the roll sound plays on every third step.
            for (int x = 0; x < 80; x++)
            {
                yield return new WaitForSeconds(0.016f);
                for (int j = i; j < randomSlots.Length; j++)
                {
                    randomSlots[j].text = Random.Range(0, 10).ToString();
                }

                if (x % 3 == 0)
                    audioSource.PlayOneShot(coinRollSound);
            }

            // The first digit is 1 to 9, so three slots give 100 to 999. Digits 4, 0 and 7 give
            // 407 and a reward of 814.
            int decRand = Random.Range(i == 0 ? 1 : 0, 10);
            randomValue += decRand * decimalModificator;
            decimalModificator = decimalModificator / 10;
            randomSlots[i].text = decRand.ToString();
            randomSlots[i].color = setColor;

            audioSource.PlayOneShot(coinWinSound);
        }

        totalReward = randomValue * 2;
        totalRewardText.text = "+" + totalReward + "$";

        GameData.instance.money += totalReward;
        CanvasManager.instance.inGameCanvasController.UpdateMoneyText();

        yield return new WaitForSeconds(1.75f);

        CanvasManager.instance.inGameCanvasController.FadeCoinsRandomAlpha(false);
        yield return null;
    }
}
