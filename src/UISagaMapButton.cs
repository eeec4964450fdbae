/*
 * Configures one level button on the map: its number, animator flags derived from the player
 * level, and a click that restarts the game through the AppController.
 */
using TORVEVIK.UnityToolkit.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISagaMapButton : MonoBehaviour
{
    [SerializeField] private Button button = null;
    [SerializeField] private UIIncrementableCounter num = null;
    [SerializeField] private Animator anim = null;

    public int LevelIndex { get; private set; }

    public void Setup(AppController app, int index, bool transition)
    {
        LevelIndex = index;
        num.Init(index + 1);

        // Get player level
        bool current = index == app.GetPlayerLevel();
        bool finished = index < app.GetPlayerLevel();
        bool before = index == app.GetPlayerLevel() - 1;

        anim.enabled = true;

        // The transition plays only on the level just finished. At player level 4 that is index 3,
        // and its Finished flag is held off so the animation starts from the unfinished look.
        bool is_transition = before && transition;
        if (is_transition)
        {
            anim.SetTrigger("Transition");
        }

        anim.SetBool("Current", current);
        anim.SetBool("Finished", finished && !is_transition);

        // Init button
        button.onClick.AddListener(() =>
        {
            app.Restart();
        });
    }

    public void StopAnim()
    {
        StartCoroutine(StopAnimNextFrame());
    }

    private IEnumerator StopAnimNextFrame()
    {
        // Waiting until the end of the frame lets the animator apply its current pose before it is
        // frozen.
        yield return new WaitForEndOfFrame();
        anim.enabled = false;
    }
}
