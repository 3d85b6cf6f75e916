/*
 * Shows a level's narrative text line by line between battles, then waits for a click to start the
 * battle or, after the last level, to return to the main menu. DisplayNarrative picks the strings
 * and starts a coroutine that fills and fades in one text mesh per string. Once the last line
 * starts, the coroutine sets canAdvance, and Update reads mouse clicks against it. Update and the
 * coroutines share canAdvance, isShowingNarrative and isGameOver, so the skip paths stop all
 * coroutines before loading the level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class NarrativeDisplay : MonoBehaviour
{
    private LevelManager levelManager;
    private BattleManager battleManager;
    private CanvasGroupFade canvasGroupFade;
    [SerializeField] public float textDisplayDelay = 1f;
    [SerializeField] public float textFadeInSpeed = 1f;
    [SerializeField] public bool canAdvance;
    [SerializeField] public List<TextMeshProUGUI> textMeshes = new List<TextMeshProUGUI>();
    [SerializeField] public TextMeshProUGUI canAdvancePrompt;
    [SerializeField] public List<string> postGameStrings = new List<string>();
    private bool isGameOver;
    private bool isShowingNarrative;

    private void Start()
    {
        levelManager = LevelManager.Instance;
        canvasGroupFade = GetComponent<CanvasGroupFade>();
        canAdvancePrompt.alpha = 0;
        SetTextMeshesAlpha(0);
        battleManager = BattleManager.Instance;
        battleManager.onLevelComplete.AddListener(canvasGroupFade.FadeIn);
    }

    public void DisplayNarrative()
    {
        isShowingNarrative = true;
        // An index past the last level means every level is beaten, so the post-game lines are
        // shown and the next click returns to the menu instead of loading a battle. For example,
        // with 3 levels, currentLevel 3 selects postGameStrings.
        if (levelManager.currentLevel >= levelManager.levels.Count)
        {
            StartCoroutine(DisplayNarrativeText(postGameStrings));
            isGameOver = true;
        }
        else
        {
            StartCoroutine(DisplayNarrativeText(levelManager.levels[levelManager.currentLevel].narrativeStrings));
        }
    }

    public void SetTextMeshesAlpha(int value)
    {
        // Always hides the advance prompt too. The parameter is an int, so callers can only set
        // fully hidden (0) or fully shown (1).
        canAdvancePrompt.alpha = 0;
        foreach (var textMesh in textMeshes)
        {
            textMesh.alpha = value;
        }
    }

    private void Update()
    {
        // Button 0 is the left mouse button and button 2 the middle one.
        if (isGameOver) 
        {
            if (canAdvance)
            {
                canAdvancePrompt.text = "FIN";

                if (Input.GetMouseButtonDown(0))
                {
                    //Load Main Menu
                    canvasGroupFade.FadeOutNoEvent();
                    canAdvance = false;
                    isGameOver = false;
                    levelManager.ResetLevelManager();
                    MainMenu.Instance.canvasGroup.FadeIn();
                    MusicManager.Instance.FadeOutMusic();
                }
            }
        }
        else
        {
            if (canAdvance)
            {
                canAdvancePrompt.text = "Click To Advance...";

                if (Input.GetMouseButtonDown(0))
                {
                    canvasGroupFade.FadeOut();
                    canAdvance = false;
                    isShowingNarrative = false;
                    //start battle
                    levelManager.LoadLevel(levelManager.currentLevel);
                    MusicManager.Instance.FadeOutMusic();
                }

                if (Input.GetMouseButtonDown(2)) //Skip display narrative -note: if left game in afk state could mess up game progression.
                {
                    canAdvance = false;
                    isShowingNarrative = false;
                    StopAllCoroutines();
                    canvasGroupFade.FadeOut();
                    levelManager.LoadLevel(levelManager.currentLevel);
                    MusicManager.Instance.FadeOutMusic();
                }
            }
            else if (Input.GetMouseButtonDown(2) && isShowingNarrative) //Skip display narrative -note: if left game in afk state could mess up game progression.
            {
                canAdvance = false;
                isShowingNarrative = false;
                StopAllCoroutines();
                canvasGroupFade.FadeOut();
                levelManager.LoadLevel(levelManager.currentLevel);
                MusicManager.Instance.FadeOutMusic();
            }
        }
    }

    IEnumerator DisplayNarrativeText(List<string> narrativeStrings)
    {
        MusicManager.Instance.FadeInNarrativeMusic();
        // Each string is written to the text mesh at the same index, so textMeshes must be at
        // least as long as the list.
        for (int i = 0; i < narrativeStrings.Count; i++)
        {
            //replaces the escape charecter for a new line to work
            narrativeStrings[i] = narrativeStrings[i].Replace("\\n", "\n");
            textMeshes[i].text = narrativeStrings[i];
            StartCoroutine(FadeTextMesh(textMeshes[i], 0, 1, textFadeInSpeed)); 


            // canAdvance turns true as soon as the last line starts fading in, not when it
            // finishes. With 3 strings and a 1-second delay, lines start at 0, 1 and 2 seconds,
            // and clicks are accepted from 2 seconds.
            if (i == narrativeStrings.Count - 1)
            {
                StartCoroutine(FadeTextMesh(canAdvancePrompt, 0, 1, 0.2f));
                canAdvance = true;
            }

            yield return new WaitForSeconds(textDisplayDelay);
        }
    }

    IEnumerator FadeTextMesh(TextMeshProUGUI textMesh, float startAlpha, float targetAlpha, float time)
    {
        // Alpha is lerped by accumulated frame time. For example, time 1 with 0.25-second frames
        // gives 0.25, 0.5, 0.75 and 1. The final assignment snaps to targetAlpha, and a time of 0
        // or less skips the loop and sets it at once.
        float t = 0;
        while (t < time)
        {
            t += Time.deltaTime;
            float normalizedTime = t / time;
            textMesh.alpha = Mathf.Lerp(startAlpha, targetAlpha, normalizedTime);
            yield return new WaitForEndOfFrame();
        }

        textMesh.alpha = targetAlpha;
    }
}
