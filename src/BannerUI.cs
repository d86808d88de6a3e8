/*
 * Shows a fading banner message, optionally with a dice-bonus panel, using one reusable DOTween
 * sequence. Playing the sequence forward fades the banner in. Its completion starts a coroutine
 * that waits one second, or waits for a click when a dice bonus is shown, and then plays the
 * sequence backwards. Rewinding to the start deactivates the panels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class BannerUI : MonoBehaviour
{
    public CanvasGroup bannerPanel;
    public Text bannerText;
    public GameObject diceBonusPanel;
    public Text diceBonusText;
    public AudioClip bannerAlertSnd;
    public AudioClip diceBonusSnd;
    
    Sequence _bannerFadeSequence;
    bool _waitForClick;

    public void Awake()
    {
        bannerPanel.gameObject.SetActive(false);
        if (diceBonusPanel != null)
        {
            diceBonusPanel.gameObject.SetActive(false);
        }
        bannerPanel.alpha = 0;

        // Auto-kill is off so the same sequence can be replayed forward and backward for every
        // banner.
        _bannerFadeSequence = DOTween.Sequence().SetAutoKill(false)
            .OnComplete(Hide).OnRewind(FinishHide);
        _bannerFadeSequence.AppendInterval(0.01f);
        _bannerFadeSequence.Append(bannerPanel.DOFade(1.0f, 0.2f));
        _bannerFadeSequence.Pause();
    }
    
    public void Show(string bannerMessage)
    {
        bannerPanel.gameObject.SetActive(true);
        bannerText.text = bannerMessage;
        _waitForClick = false;
        _bannerFadeSequence.PlayForward();
        
        GM.S.PlayEffectOnce(bannerAlertSnd, 1f);
    }
    
    public void ShowWithDiceBonus(string bannerMessage, string diceBonusMessage)
    {
        bannerPanel.gameObject.SetActive(true);
        bannerText.text = bannerMessage;
        // Unlike Awake and FinishHide, this path has no null check, so diceBonusPanel must be
        // assigned before this method is used.
        diceBonusPanel.gameObject.SetActive(true);
        diceBonusText.text = diceBonusMessage;
        // Dice bonus banners stay up until the player clicks instead of timing out after one
        // second.
        _waitForClick = true;
        // Restart replays from the start, including the short delay, whereas Show's PlayForward
        // continues from wherever the fade currently is.
        _bannerFadeSequence.Restart(true);
        
        GM.S.PlayEffectOnce(diceBonusSnd, 1f);
    }

    void Hide()
    {
        StartCoroutine(HideAfterWaitOrClick());
    }

    IEnumerator HideAfterWaitOrClick()
    {
        if (_waitForClick)
        {
            _waitForClick = false;
            // GetMouseButtonDown is true only in the frame a press starts, so the loop checks once
            // per frame until a new press arrives.
            while (!Input.GetMouseButtonDown(0))
            {
                yield return 0;
            }
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }
        _bannerFadeSequence.PlayBackwards();
    }

    void FinishHide()
    {
        bannerPanel.gameObject.SetActive(false);
        if (diceBonusPanel != null)
        {
            diceBonusPanel.gameObject.SetActive(false);
        }
    }
}
