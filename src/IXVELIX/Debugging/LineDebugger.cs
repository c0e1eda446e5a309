/*
 * Draws debug lines with LineRenderer objects kept in a static dictionary by string id. A repeat
 * call with the same id repositions the existing renderer, and StopDrawLine destroys it along with
 * its material. New renderers go on the layer named by lineRenderLayer, and the first one creates
 * an orthographic camera, parented to the given camera, that draws only that layer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IXVELIX.Debugging
{
    public static class LineDebugger
    {
		static Camera lineRenderCamera;
		static Dictionary<string, LineRenderer> activeLineRenders = new Dictionary<string, LineRenderer>();
		static string lineRenderLayer = "LineRenderLayer";
		static float offsetFactor = 10;

		public static LineRenderer DrawLine(Camera camera, bool screenCoordinates = false, float lineWidth = 1, Color lineColor = new Color(), string id = "", params Vector3[] points)
		{
			LineRenderer lineRenderer = null;

			// For an id already in use only the points change; the width, color and camera
			// arguments are ignored.
			if(activeLineRenders.TryGetValue(id, out lineRenderer))
			{
				UpdateLineRenderer(camera, screenCoordinates, lineRenderer, points);
			}
			else
			{
				GameObject lineRenderObject = new GameObject("LineRenderer");
				lineRenderer = lineRenderObject.AddComponent<LineRenderer>();

				lineRenderer.SetWidth(lineWidth, lineWidth);

				// This has to run before UpdateLineRenderer, which reads lineRenderCamera when
				// screenCoordinates is true.
				GetLineRenderCamera(camera);

				UpdateLineRenderer(camera, screenCoordinates, lineRenderer, points);

				activeLineRenders.Add(id, lineRenderer);

				lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
				lineRenderer.SetColors(lineColor,lineColor);

				lineRenderObject.name = "LineRender: " + id;

				lineRenderer.gameObject.layer = LayerMask.NameToLayer(lineRenderLayer);
			}

			return lineRenderer;
		}

		public static void UpdateLineRenderer(Camera camera, bool screenCoordinates, LineRenderer lineRenderer, params Vector3[] points)
		{
			lineRenderer.SetVertexCount(points.Length);
			for (int i = 0; i < points.Length; i++)
			{
				if(screenCoordinates)
				{
					// Each point is pushed offsetFactor (10) units along the line camera's forward
					// axis, and the result is written back into the caller's points array.
					points[i] = points[i] + lineRenderCamera.transform.forward*offsetFactor;
				}

				lineRenderer.SetPosition(i, points[i]);
			}
		}

		public static void StopDrawLine(string id)
		{
			LineRenderer lineRenderer = null;

			if(activeLineRenders.TryGetValue(id, out lineRenderer))
			{
				MonoBehaviour.Destroy(lineRenderer.material);
				MonoBehaviour.Destroy(lineRenderer.gameObject);
				activeLineRenders.Remove(id);
			}
		}

		static void GetLineRenderCamera(Camera camera)
		{
			// The camera is created once for the whole program, so later calls that pass a
			// different camera keep the first parent.
			if(lineRenderCamera == null)
			{
				GameObject lineRenderCameraObject = new GameObject("DebugLineRenderCamera");
				lineRenderCamera = lineRenderCameraObject.AddComponent<Camera>();

				lineRenderCamera.orthographic = true;

				lineRenderCamera.transform.SetParent(camera.transform);

				lineRenderCamera.transform.localPosition = Vector3.zero;

				lineRenderCamera.transform.forward = camera.transform.forward;

				lineRenderCamera.cullingMask = 1 << LayerMask.NameToLayer(lineRenderLayer);

				// The depth comes from Camera.main, not from the camera argument.
				lineRenderCamera.depth = Camera.main.depth-1;
			}
		}
    }
}
