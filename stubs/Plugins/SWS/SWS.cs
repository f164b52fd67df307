// Stand-in for Simple Waypoint System (SWS): PathManager holds a path's waypoints; splineMove walks its
// pathContainer's waypoints in straight lines at `speed` units per second on a DOTween path tween, faces along
// the path (PathMode.Full3D), sets currentPoint and raises that waypoint's UnityEvent as it reaches each one.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];
        public Transform GetWaypoint(int index) => waypoints[index];
        public int GetWaypointCount() => waypoints.Length;
    }

    public class splineMove : MonoBehaviour
    {
        public enum RotationType { none, all }

        public PathManager pathContainer;
        public float speed = 5f;
        public bool moveToPath;           // true: first move from where it stands to waypoint 0; false: start on waypoint 0
        public PathMode pathMode = PathMode.Full3D;
        public RotationType waypointRotation; // kept: with PathMode.Full3D the walker faces along the path
        public List<UnityEvent> events = new List<UnityEvent>(); // events[i] is raised on reaching waypoint i
        public int currentPoint;
        public Tweener tween;
        float m_TweenSpeed;
        Vector3 m_LastPos;

        public void StartMove()
        {
            if (pathContainer == null) { Debug.LogWarning($"{name}: splineMove has no path"); return; }
            Stop();
            var wps = pathContainer.waypoints;
            while (events.Count < wps.Length) events.Add(new UnityEvent());
            if (wps.Length == 0) return;
            var pts = new List<Vector3>();
            foreach (var w in wps) pts.Add(w.position);
            int first = moveToPath ? 1 : 0; // index of waypoint 0 on the tween's path, which starts where we stand
            if (!moveToPath) { transform.position = pts[0]; pts.RemoveAt(0); }
            float length = 0f;
            var from = transform.position;
            foreach (var p in pts) { length += Vector3.Distance(from, p); from = p; }
            currentPoint = 0;
            m_TweenSpeed = speed;
            m_LastPos = transform.position;
            tween = transform.DOPath(pts.ToArray(), speed > 0f ? length / speed : 0f, PathType.Linear, pathMode)
                .SetEase(Ease.Linear)
                .OnUpdate(Face)
                .OnWaypointChange(i => ReachWaypoint(i - first));
        }

        void ReachWaypoint(int index)
        {
            if (index < 0) return;
            currentPoint = index;
            if (index < events.Count) events[index]?.Invoke();
        }

        void Face()
        {
            var d = transform.position - m_LastPos;
            m_LastPos = transform.position;
            if (pathMode == PathMode.Full3D && d.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(d);
        }

        public void ChangeSpeed(float value)
        {
            speed = value;
            if (tween != null && m_TweenSpeed > 0f) tween.timeScale = value / m_TweenSpeed;
        }

        // Pauses the walk; a finite positive time resumes it by itself after that many seconds.
        public void Pause(float seconds)
        {
            CancelInvoke(nameof(Resume));
            if (tween != null) tween.playing = false;
            if (seconds > 0f && !float.IsInfinity(seconds)) Invoke(nameof(Resume), seconds);
        }

        public void Resume()
        {
            CancelInvoke(nameof(Resume));
            if (tween != null && tween.active && !tween.complete) tween.playing = true;
        }

        public void Stop()
        {
            CancelInvoke(nameof(Resume));
            tween.Kill();
            tween = null;
        }
    }
}
