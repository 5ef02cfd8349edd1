/*
 * Cycles localized survival hints in a tip bubble. One second after Start, a coroutine repeatedly
 * picks a random emoji and hint key, shows the anchor for 3 s and hides it for 2 s. This repeats
 * until StopShowHelp clears the flag, stops the coroutine and hides the anchor.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelperForHelpTip : MonoBehaviour
{
    public GameObject helpTipAnchor;
    public Text helpText;
    public Image emojiImage;
    public Sprite[] emojiSprites;
    private bool canShowTip = false;
    private Coroutine showHelpRoutine;

    string[] tipmsg =
        {
            "SurvivorHint_1",
            "SurvivorHint_2"
        };


    // Use this for initialization
    void Start()
    {
        showHelpRoutine = StartCoroutine(ShowHelp());
    }

    private void ShowHelpText(bool show)
    {
        helpTipAnchor.SetActive(show);
    }


    IEnumerator ShowHelp()
    {
        yield return new WaitForSeconds(1);
        canShowTip = true;
        while (canShowTip)
        {
            // Integer Random.Range excludes its upper bound, so indices stay inside the arrays.
            // Both arrays must be non-empty.
            emojiImage.sprite = emojiSprites[Random.Range(0, emojiSprites.Length)];
            helpText.text = ScriptLocalization.Get(tipmsg[Random.Range(0, tipmsg.Length)]);
            ShowHelpText(true);

            yield return new WaitForSeconds(3f);
            ShowHelpText(false);

            yield return new WaitForSeconds(2f);
        }
    }

    public void StopShowHelp()
    {
        canShowTip = false;
        if (showHelpRoutine != null)
        {
            StopCoroutine(showHelpRoutine);
            showHelpRoutine = null;
        }
        ShowHelpText(false);
    }
}
