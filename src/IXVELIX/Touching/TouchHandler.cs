/*
 * Each frame this turns touches into TouchData records and raycasts from each record's latest
 * position to find the object under it. It then runs every subscribed gesture predicate against
 * every record and invokes that predicate's callbacks when it returns true. Callbacks are stored
 * per predicate delegate, so UnSubscribe needs a delegate equal to the one used in Subscribe.
 * Ended records are dropped after the callbacks of the frame in which they ended.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace IXVELIX.Touching
{
	public class TouchHandler : Singleton<TouchHandler>
	{
		Dictionary<Func<TouchData,bool>,List<Action<TouchData>>> _eventList = new Dictionary<Func<TouchData,bool>,List<Action<TouchData>>>();
		List<Func<TouchData,bool>> gestureList;

		List<TouchData> touches = new List<TouchData>();

		TouchData mouseTouch;

		RaycastHit rayHit;

		public LayerMask interactionLayer = ~0;

		public void Update()
		{
			TouchDetection();
			ProcessTouches();
		}

		private void ProcessTouches()
		{
			if(touches.Count == 0)
			{
				return;
			}

			for(int i = 0; i < touches.Count; i++)
			{
				// A record always holds at least one position here, because a Began phase creates
				// it with its first position; the ray reaches at most 1000 units.
				if(Physics.Raycast(Camera.main.ScreenPointToRay(touches[i].positions[touches[i].positions.Count - 1]), out rayHit, 1000f, interactionLayer))
				{
					touches[i].TouchObject = rayHit.collider.gameObject;
				}
				else
				{
					touches[i].TouchObject = null;
				}

				// The keys are copied for each touch, so callbacks can subscribe or unsubscribe
				// without breaking the loop.
				gestureList = new List<Func<TouchData, bool>>(_eventList.Keys);

				for(int k = 0; k < gestureList.Count; k ++)
				{
					// The ContainsKey check skips a predicate that an earlier callback in this
					// pass removed.
					if( _eventList.ContainsKey(gestureList[k]) && gestureList[k](touches[i]) )
					{
						// Callbacks run from last to first. If one of them shrank the list, j is
						// pulled back to the new last index, and the j >= 0 check guards a list
						// that was emptied.
						for(int j = _eventList[gestureList[k]].Count - 1; j > -1; j--)
						{
							if(_eventList[gestureList[k]].Count - 1 < j)
							{
								j = _eventList[gestureList[k]].Count - 1;
							}
							if(j >= 0)
							{
								_eventList[gestureList[k]][j](touches[i]);
							}
						}
					}
				}
			}

			// Ended records get one frame of processing, so LetGo and Tap can match, before they
			// are removed.
			touches.RemoveAll(x => x.ended);
		}

		void TouchDetection()
		{
			if(Input.touchCount > 0)
			{
				for(int i = 0; i < Input.touchCount; i++)
				{
					Touch t = Input.GetTouch(i);
					TouchData td;

					switch(t.phase)
					{
					case TouchPhase.Began:
						td = new TouchData(t.fingerId);
						touches.Add(td);
						td.positions.Add(t.position);
						break;
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						// An end for a finger with no record is ignored.
						td = touches.Find(x => x.fingerID == t.fingerId);

						if(td != null)
						{
							td.ended = true;
							td.endTouch = t.position;
						}
						break;
					default:
						td = touches.Find(x => x.fingerID == t.fingerId);

						if(td != null)
						{
							td.positions.Add(t.position);
						}
						break;
					}
				}
			}
			else if(touches.Count > 0)
			{
				// With no touches on screen, all records are cleared, including any not yet marked
				// ended.
				touches.Clear();
			}
		}

		void MouseDetection()
		{
			if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
			{
				if(Input.GetMouseButtonDown(0))
				{
					mouseTouch = new TouchData(-1);
					touches.Add(mouseTouch);
				}

				if(mouseTouch != null)
				{
					if(Input.GetMouseButton(0))
					{
						mouseTouch.positions.Add(Input.mousePosition);
					}

					if(Input.GetMouseButtonUp(0))
					{
						mouseTouch.endTouch = Input.mousePosition;
						mouseTouch.ended = true;
					}
				}
			}
		}

		public void Subscribe(Func<TouchData, bool> touchPattern, Action<TouchData> callback)
		{
			if(!_eventList.ContainsKey(touchPattern))
			{
				// A predicate gets an entry on its first subscription, and a callback already
				// listed for that predicate is not added twice.
				_eventList.Add(touchPattern, new List<Action<TouchData>>{callback});
			}
			else if(!_eventList[touchPattern].Contains(callback))
			{
				_eventList[touchPattern].Add(callback);
			}
		}

		public void UnSubscribe(Func<TouchData, bool> touchPattern, Action<TouchData> callback)
		{
			if(_eventList.ContainsKey(touchPattern))
			{
				if(_eventList[touchPattern].Contains(callback))
				{
					_eventList[touchPattern].Remove(callback);
					// An empty list is removed so its predicate is no longer evaluated.
					if(_eventList[touchPattern].Count <= 0)
					{
						_eventList.Remove(touchPattern);
					}
				}
			}
		}
	}
}
