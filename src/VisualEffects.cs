/*
 * Supplies the crate jump animations as coroutines, registered by key into Skin.AnimationList at
 * Start. Every motion offset comes from three reference transforms: squash or jump minus regular
 * gives the position and scale change, which each animation scales. FullJump chains the pre-jump
 * squash, the jump and the landing squash, starting each with yield return StartCoroutine so it
 * waits for the one before. SquashStretchJumpQueue is the shared stop flag: holding B calls Stop,
 * and Jump then runs backwards to its start.
 */
using System.Collections;
using IXVELIX.CameraEffects;
using IXVELIX.Interpolations;
using IXVELIX.ObjectPooling;
using UnityEngine;
using Random = UnityEngine.Random;

public class VisualEffects : Singleton<VisualEffects>
{
    public CoroutineQueue SquashStretchJumpQueue;

    public Transform regular;
    public Transform squash;
    public Transform jump;
    public bool isSmooth;
    /// <summary>
    /// Durations are in seconds. Scale factors are fractions of the regular-to-squash offset: 0.4
    /// of it is applied before a jump and 0.2 on landing.
    /// </summary>
    private float squashDurationPreJump = 0.08f;
    private float preJumpScaleFactor = 0.4f;
    private float jumpDuration = 0.2f;
    private float squashDurationLanding = 0.1f;
    private float landingScaleFactor = 0.2f;

    /// <summary>
    /// Registers four animations under their SkinAnimation keys. The queue is created only after
    /// that, so it is null until Start has run.
    /// </summary>
    private void Start()
    {
        Skin.AnimationList.Add(SkinAnimation.SquashAndStretchJump, FullJump);
        Skin.AnimationList.Add(SkinAnimation.SquashAndStretchJumpColorChange, FullJumpColorChange);
        Skin.AnimationList.Add(SkinAnimation.FlatJump, FlatJump);
        Skin.AnimationList.Add(SkinAnimation.SmallJump, SmallJump);

        SquashStretchJumpQueue = new CoroutineQueue();
    }

    /// <summary>
    /// Returns an altered scale based on rotation to make sure that the
    /// y scale is aligning with the actual up direction of the character
    /// </summary>
    /// <param name="_transform"></param>
    /// <param name="scaleAtNoRotation"></param>
    /// <returns></returns>
    private Vector3 ScaleAxesForSquashAndStretch(Transform _transform, Vector3 scaleAtNoRotation)
    {
        // Picks the local axis that points up: the first whose world y is nonzero while the other
        // two have y squared below 0.9. If that axis is up, the scale is kept; if forward, y and z
        // swap; if right, x and y swap. This puts the squash on the vertical axis. Example: with
        // forward pointing up, (1, 0.6, 1.2) becomes (1, 1.2, 0.6).
        if (_transform.up.y != 0)
        {
            if (_transform.forward.y * _transform.forward.y < 0.9f)
            {
                if (_transform.right.y * _transform.right.y < 0.9f)
                {
                    return scaleAtNoRotation;
                }
            }
        }

        if (_transform.forward.y != 0)
        {
            if (_transform.up.y * _transform.up.y < 0.9f)
            {
                if (_transform.right.y * _transform.right.y < 0.9f)
                {
                    return new Vector3(scaleAtNoRotation.x,
                        scaleAtNoRotation.z,
                        scaleAtNoRotation.y);
                }
            }
        }

        if (_transform.right.y != 0)
        {
            if (_transform.forward.y * _transform.forward.y < 0.9f)
            {
                if (_transform.up.y * _transform.up.y < 0.9f)
                {
                    return new Vector3(scaleAtNoRotation.y,
                        scaleAtNoRotation.x,
                        scaleAtNoRotation.z);
                }
            }
        }

        // Fallback when no branch matched: logs the case and keeps the scale unchanged.
        Debug.Log("No Condition was met in scale translator", this);
        return scaleAtNoRotation;
    }

    /// <summary>
    /// Plays the unique sound with a random factor between 0.9 and 1.1, then runs the three phases
    /// in order; the landing tilt sound uses half the character's audio modifier.
    /// </summary>
    public IEnumerator FullJump(BaseCharacter baseCharacter)
    {
        float time = Time.time;
        AudioManager.Play(baseCharacter.currentSkin.uniqueSound, null, Random.Range(0.9f, 1.1f),
            baseCharacter.audioModifier);

        var characterTransform = baseCharacter.transform;
        yield return StartCoroutine(SquashAndStretchPreJump(characterTransform));

        yield return StartCoroutine(Jump(characterTransform));

        AudioManager.Play(baseCharacter.currentSkin.tiltSound, null, Random.Range(0.9f, 1.1f),
            baseCharacter.audioModifier * 0.5f);

        yield return StartCoroutine(SquashAndStretchLanding(characterTransform));
    }

    /// <summary>
    /// Only the pre-jump squash, with no rise and no landing.
    /// </summary>
    public IEnumerator SmallJump(BaseCharacter baseCharacter)
    {
        yield return StartCoroutine(SquashAndStretchPreJump(baseCharacter.transform));
    }

    public IEnumerator FullJumpColorChange(BaseCharacter baseCharacter)
    {
        baseCharacter.skinRotationSpeed = 0.2f;
        yield return StartCoroutine(FullJump(baseCharacter));
        baseCharacter.skinRotationSpeed = 3f;

        // AI crates get no particles. For other crates the particles sit at the crate's position
        // mirrored away from its bottom point: local y 0.5 with the bottom at 0 places them at y
        // 1. DisableIn hides them 0.75 s later.
        if (baseCharacter.characterType != BaseCharacter.CharacterType.AICrate)
        {
            var particles = ObjectPooling.Get(MDObjectPooling.ImpactParticlesBit);
            particles.gameObject.SetActive(true);
            particles.transform.position = baseCharacter.transform.localPosition
                                           + (baseCharacter.transform.localPosition -
                                              baseCharacter.GetBottomPosition());
            StartCoroutine(DisableIn(particles.transform, 0.75f));
        }
    }

    /// <summary>
    /// Rise and fall without squash phases. On landing, non-AI crates get impact particles 0.1
    /// above their bottom plus the unique sound, and only the Interactive crate shakes the camera.
    /// </summary>
    public IEnumerator FlatJump(BaseCharacter baseCharacter)
    {
        yield return StartCoroutine(Jump(baseCharacter.transform));

        if (baseCharacter.characterType != BaseCharacter.CharacterType.AICrate)
        {
            var particles = ObjectPooling.Get(MDObjectPooling.ImpactParticles);
            particles.gameObject.SetActive(true);
            particles.transform.position = baseCharacter.GetBottomPosition() + Vector3.up * 0.1f;
            StartCoroutine(DisableIn(particles.transform, 0.75f));
            AudioManager.Play(baseCharacter.currentSkin.uniqueSound, null, Random.Range(0.9f, 1.1f),
                baseCharacter.audioModifier);
        }

        if (baseCharacter.characterType == BaseCharacter.CharacterType.Interactive)
            CameraShake.instance.Shake(0.1f, 0.1f);
    }

    /// <summary>
    /// Deactivates the given object after the given number of seconds; used here to end pooled
    /// particle effects.
    /// </summary>
    public IEnumerator DisableIn(Transform trans, float time)
    {
        yield return new WaitForSeconds(time);
        trans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Responsible for the squash and stretch.
    /// </summary>
    /// <returns></returns>
    public IEnumerator SquashAndStretchLanding(Transform characterTransform)
    {
        float t = 0;
        float mappedT = 0;

        var scaleFactor = landingScaleFactor;
        var duration = squashDurationLanding;

        var initialPosition = characterTransform.localPosition;


        float heightFactor;
        // Crates standing higher get a larger offset: local y above 1.1 triples it and above 0.6
        // doubles it. Example: y 0.8 with the landing factor 0.2 moves the crate by 0.4 of the
        // squash offset.
        if (initialPosition.y > 1.1f)
        {
            heightFactor = 3f;
        }
        else if (initialPosition.y > 0.6f)
        {
            heightFactor = 2f;
        }
        else
        {
            heightFactor = 1f;
        }

        var targetPosition =
            initialPosition + (squash.transform.localPosition - regular.transform.localPosition) *
            scaleFactor * heightFactor;

        // Scale starts from the regular reference rather than the character's current scale, and
        // aims 20% of the way to the squash scale.
        var initialScale = regular.transform.localScale;
        var targetScale =
            regular.transform.localScale + (squash.transform.localScale - regular.transform.localScale) *
            scaleFactor;

        while (t < 1)
        {
            // t advances by frame time over 0.1 s and is clamped to 1, so the last frame lands on
            // mappedT 0 and restores the starting position and scale.
            t += Time.deltaTime / duration;
            if (t > 1) t = 1;
            yield return null;
            if (Input.GetKey(KeyCode.B)) SquashStretchJumpQueue.Stop();

            // Triangle curve: the squash peaks at half the duration and fully unwinds by the end,
            // with SmoothStepClamped easing both halves.
            mappedT = t < 0.5f
                          ? t * 2 // If 0-0.5, move from 0-1
                          : 2 - t * 2; // if 0.5->1, move from 1->0
            characterTransform.localPosition = Interpolation.LerpUnclamped(initialPosition, targetPosition,
                Interpolation.SmoothStepClamped(mappedT));

            // The target scale is remapped every frame from the current rotation.
            characterTransform.localScale = Interpolation.LerpUnclamped(initialScale,
                ScaleAxesForSquashAndStretch(characterTransform, targetScale),
                Interpolation.SmoothStepClamped(mappedT));

            if (t == 0 && SquashStretchJumpQueue.Stopping) break;
        }
    }

    /// <summary>
    /// Responsible for the squash and stretch.
    /// </summary>
    public IEnumerator SquashAndStretchPreJump(Transform characterTransform)
    {
        float t = 0;
        float mappedT = 0;

        var scaleFactor = preJumpScaleFactor;
        var duration = squashDurationPreJump;

        var initialPosition = characterTransform.localPosition;


        // Same height bands as the landing squash; with the 0.4 pre-jump factor, y 1.2 moves the
        // crate by 1.2 times the squash offset.
        float heightFactor;
        if (initialPosition.y > 1.1f)
        {
            heightFactor = 3f;
        }
        else if (initialPosition.y > 0.6f)
        {
            heightFactor = 2f;
        }
        else
        {
            heightFactor = 1f;
        }

        var targetPosition =
            initialPosition + (squash.transform.localPosition - regular.transform.localPosition) *
            scaleFactor * heightFactor;

        var initialScale = regular.transform.localScale;
        var targetScale =
            regular.transform.localScale + (squash.transform.localScale - regular.transform.localScale) *
            scaleFactor;

        while (t < 1)
        {
            // With a duration of 0.08 s, the squash lasts about five frames at 60 fps.
            t += Time.deltaTime / duration;
            if (t > 1) t = 1;
            yield return null;
            if (Input.GetKey(KeyCode.B)) SquashStretchJumpQueue.Stop();

            mappedT = t < 0.5f
                ? t * 2 // If 0-0.5, move from 0-1
                : 2 - t * 2; // if 0.5->1, move from 1->0
            characterTransform.localPosition = Interpolation.LerpUnclamped(initialPosition, targetPosition,
                Interpolation.SmoothStepClamped(mappedT));

            characterTransform.localScale = Interpolation.LerpUnclamped(initialScale,
                ScaleAxesForSquashAndStretch(characterTransform, targetScale),
                Interpolation.SmoothStepClamped(mappedT));

            if (t == 0 && SquashStretchJumpQueue.Stopping) break;
        }
    }

    /// <summary>
    /// Interpolates between points according to speed.
    /// Removes tapering problem.
    /// </summary>
    /// <returns></returns>
    public IEnumerator Jump(Transform characterTransform)
    {
        float t = 0;
        var mappedT = 0f;
        var duration = jumpDuration;

        var initialPosition = characterTransform.localPosition;
        // Only the position changes: the peak is the full jump-minus-regular offset, reached at t
        // 0.5, which is 0.1 s into the 0.2 s jump.
        var targetPosition =
            initialPosition + (jump.transform.localPosition - regular.transform.localPosition);
        while (t < 1)
        {
            // While the queue is stopping, t runs backwards at double speed and rewinds the
            // motion; from t 0.6 it takes 0.06 s to reach 0.
            if (!SquashStretchJumpQueue.Stopping)
            {
                t += Time.deltaTime / duration;
                if (t > 1) t = 1;
                yield return null;
                if (Input.GetKey(KeyCode.B)) SquashStretchJumpQueue.Stop();
            }
            else
            {
                t -= (2 * Time.deltaTime) / duration;
                if (t < 0) t = 0;
                yield return null;
            }

            mappedT = t < 0.5f
                ? t * 2 // If 0-0.5, move from 0-1
                : 2 - t * 2; // if 0.5->1, move from 1->0
            characterTransform.localPosition = Interpolation.LerpUnclamped(initialPosition, targetPosition,
                Interpolation.Decelerate(mappedT));
            
            // Ends the loop once a reversed jump has rewound to its start.
            if (t == 0 && SquashStretchJumpQueue.Stopping) break;
        }
    }
}
