/*
 * Moves a crate without player input: normally it wanders in random directions, and as a ghost it
 * replays a fixed list of moves. Either way, LevelDestroyedEvent or the end of the list plays the
 * outro, and the handler is unsubscribed first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AICrate : BaseCharacter
{
	public override void Initialize (FieldManager fieldManager)
	{
		base.Initialize (fieldManager);

		// offset[currentPosition] picks the x, y or z half extent (index 0, 1 or 2). Only this
		// placement is scaled by the preview scale; the ghost placement is not.
		transform.position = fieldManager.startField.transform.position + Vector3.up * (offset[currentPosition] * LevelPreview.previewScale);

        StartCoroutine(InitateBehaviour());
	}

    public void InitializeGhost(FieldManager fieldManager, params Directions[] sequence)
    {
        base.InitializeGhost(fieldManager);

        transform.position = fieldManager.startField.transform.position + Vector3.up * offset[currentPosition];
        StartCoroutine(FollowSequence(sequence));
        fieldManager.LevelDestroyedEvent += FieldManager_LevelDestroyedEvent;
    }

    private void FieldManager_LevelDestroyedEvent()
    {
        fieldManager.LevelDestroyedEvent -= FieldManager_LevelDestroyedEvent;
        PlayOutro();
    }

    private IEnumerator InitateBehaviour()
	{
		lockInteraction = false;
        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 2.0f));

            if (gameObject.activeInHierarchy)
            {
                // The integer Random.Range excludes its upper bound, so 0 to 3 map to the four
                // directions. A pick made while a move is still locked is dropped by Move.
                int random = Random.Range(0, 4);
                if (random == 0)
                {
                    Move(Directions.Up);
                }
                else if (random == 1)
                {
                    Move(Directions.Down);
                }
                else if (random == 2)
                {
                    Move(Directions.Left);
                }
                else if (random == 3)
                {
                    Move(Directions.Right);
                }
            }
        }
	}

    private IEnumerator FollowSequence(Directions[] seq)
    {
        yield return new WaitForSeconds(1.5f);
        UnlockInput();
        for (int i = 0; i < seq.Length; i++)
        {
            // Waits for the previous move, including any ice slide, to unlock, so Move's lock
            // check does not drop a step of the sequence.
            while(lockInteraction)
            {
                yield return null;
            }
            Move(seq[i]);
            yield return new WaitForSeconds(0.7f);
        }
        yield return new WaitForSeconds(0.7f);
        fieldManager.LevelDestroyedEvent -= FieldManager_LevelDestroyedEvent;
        PlayOutro();
    }
}
