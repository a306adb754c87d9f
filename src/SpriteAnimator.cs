/*
 * Loops through the sprites of one chosen animation on a SpriteRenderer, holding each frame for
 * the animation's interval, with only one animation playing at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{
    public List<SpriteAnimList> animations;

    [SerializeField] private SpriteRenderer spriteRenderer;

    private bool nowAnimated;
    private Coroutine currentAnimation;
    
    public void StartAnimation(int num)
    {
        // The call is ignored while an animation is playing or when num is past the end of the
        // list, so StopAnimation must come first to switch animations.
        if (num < animations.Count && !nowAnimated)
        {
            currentAnimation = StartCoroutine(DoAnimation(animations[num]));
            nowAnimated = true;
        }
    }

    public void StopAnimation(int num)
    {
        if (currentAnimation != null)
        {
            StopCoroutine(currentAnimation);
            currentAnimation = null;
        }
        // The renderer is reset to the first sprite of animation num, whichever animation was
        // actually playing.
        spriteRenderer.sprite = animations[num].sprites[0];
        nowAnimated = false;
    }

    IEnumerator DoAnimation(SpriteAnimList animation)
    {
        while (true)
        {
            spriteRenderer.sprite = animation.sprites[animation.currentFrame];
            // Frames wrap around: with three sprites the index goes 0, 1, 2, 0, and each frame is
            // shown for animation.time seconds.
            if (animation.currentFrame < animation.sprites.Count - 1)
            {
                animation.currentFrame++;
            }
            else
            {
                animation.currentFrame = 0;
            }

            yield return new WaitForSeconds(animation.time);
        }
    }
}
