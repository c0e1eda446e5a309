/*
 * Moves this transform one unit in a grid direction per call, animating the step in a coroutine
 * and ignoring calls while a step is running. Awake stores the object as the static instance and
 * records its starting position.
 */
using System.Collections;
using UnityEngine;

public class Controller : MonoBehaviour
{
    public static Controller instance;
    private bool moving;

    private Vector3 position = Vector3.zero;

    private void Awake()
    {
        instance = this;
        position = transform.position;
    }

    public void Move(Directions dir)
    {
        if (!moving)
        {
            moving = true;
            StartCoroutine(MoveDirection(ConvertDirection(dir)));
        }
    }

    private IEnumerator MoveDirection(Vector3 direction)
    {
        var endPosition = position + direction;
        float t = 0;
        while (t < 1)
        {
            // Each step adds 0.025 to t and waits at least 0.01 s, so a move takes about 40 steps.
            transform.position = Vector3.Lerp(position, endPosition, t += 0.025f);
            yield return new WaitForSeconds(0.01f);
        }
        // Snaps to the exact end point and stores it, so rounding in t does not build up across
        // moves.
        position = endPosition;
        transform.position = position;
        moving = false;
    }

    private Vector3 ConvertDirection(Directions dir)
    {
        switch (dir)
        {
            case Directions.Up: return Vector3.up;
            case Directions.Down: return Vector3.down;
            case Directions.Left: return Vector3.left;
            case Directions.Right: return Vector3.right;
            default: return Vector3.zero;
        }
    }
}
