/*
 * A loading screen that writes Photon's detailed connection state plus a cycling dot suffix every
 * frame. LoadTextures, once a caller starts it, swaps the spinner image every 0.1 seconds through
 * circleTexture and wraps back to the first frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Loading_Panel : Singleton<Loading_Panel>
{
    public RawImage circle;
    public Texture[] circleTexture;
    public Text loadingText, loadingDotsText;

    IEnumerator LoadTextures()
    {
        int count = 0;
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            circle.texture = circleTexture[count];
            count++;
            if (count >= circleTexture.Length)
            {
                count = 0;
            }
        }
    }
    private void Update()
    {
        loadingText.text = PhotonNetwork.connectionStateDetailed.ToString() + GetConnectingDots();
    }
    private string GetConnectingDots()
    {
        string dots = " ";
        // The dot count cycles from 0 to 3 at three steps per second. For example, at 1.4 s
        // floor(4.2) is 4 and 4 % 4 is 0, so no dots are added.
        for (int i = 0; i < (Mathf.FloorToInt(Time.timeSinceLevelLoad * 3) % 4); i++)
        {
            dots += ".";
        }
        return dots;
    }
}
