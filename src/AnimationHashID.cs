/*
 * Caches the integer hashes of six animator trigger names, so triggers are set and compared as
 * ints. Scene hooks the exit and bonus triggers, and Screenshot compares against the auto-complete
 * off trigger.
 */
using UnityEngine;

/// <summary>
/// Hashes of the animator triggers that the game sets.
/// </summary>
public static class AnimationHashID
{
    public static readonly int TriggerExitAnimation = Animator.StringToHash("TriggerExitAnimation");
    public static readonly int TriggerCalculateBonusPoint = Animator.StringToHash("TriggerCalculateBonusPoint");
    public static readonly int TriggerGameScreenPrompt = Animator.StringToHash("TriggerGameScreenPrompt");
    public static readonly int TriggerAutoCompletePortrait = Animator.StringToHash("TriggerAutoCompletePortrait");
    public static readonly int TriggerAutoCompleteLandscape = Animator.StringToHash("TriggerAutoCompleteLandscape");
    public static readonly int TriggerAutoCompleteOff = Animator.StringToHash("TriggerAutoCompleteOff");
}
