/*
 * Fades a button's text and image together by setting their alpha each frame. FadeIn goes from 0
 * to 1 at 5 per second, taking about 0.2 seconds. FadeOut goes from 1 to 0 at 1 per second, taking
 * about a second. Each call starts a new coroutine without stopping others.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonColorController : MonoBehaviour
{
    public TMP_Text buttonText;
    public Image buttonImage;

    public void SetAlpha(float alpha)
    {
        // Color is a struct, so the copy is changed and then assigned back.
        Color col = buttonText.color;
        col.a = alpha;
        buttonText.color = col;

        col = buttonImage.color;
        col.a = alpha;
        buttonImage.color = col;
    }

    public void FadeIn()
    {
        StartCoroutine(FadeIn_C());
    }

    public IEnumerator FadeIn_C()
    {
        float alpha = 0f;
        while(alpha < 1f)
        {
            // Clamping to 1 makes the loop end exactly at full alpha.
            alpha = alpha + Time.deltaTime * 5f < 1f ? alpha + Time.deltaTime * 5f : 1f;
            SetAlpha(alpha);
            yield return null;
        }
    }

    public void FadeOut()
    {
        StartCoroutine(FadeOut_C());
    }

    public IEnumerator FadeOut_C()
    {
        float alpha = 1f;
        while(alpha > 0)
        {
            // Clamping to 0 leaves the button fully transparent when the loop ends.
            alpha = alpha - Time.deltaTime > 0f ? alpha - Time.deltaTime : 0f;
            SetAlpha(alpha);
            yield return null;
        }
    }
}
