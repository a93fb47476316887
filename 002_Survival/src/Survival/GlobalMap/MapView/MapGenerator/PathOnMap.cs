/*
 * Models the map's paths as one array of transforms per place, taken from the PathMarker children
 * of each entry in _placesOnPath. The last marker of each place carries an AnchorViewUid naming
 * the anchor where that path ends. FindPlace turns anchor numbers into place indices for the
 * public lookups, region sprites and button wiring. The player is either placed on a path at once
 * or tweened along it point by point with DOTween, 0.5 seconds per segment.
 */
using DG.Tweening;
using Survival.GlobalMap.MapView.Other;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    public class PathOnMap : MonoBehaviour
    {
        [SerializeField] private GameObject    _player;
        [SerializeField] private Sprite        _openRegion;
        [SerializeField] private Sprite        _borderRegion;
        [SerializeField] private Sprite        _closeRegion;
        [SerializeField] private GameObject[]  _placesOnPath;

        /// <summary>
        /// _movePoints and _currentPoint hold the state of the move in progress and are replaced by
        /// each new Move.
        /// </summary>
        private List<Vector3> _movePoints;
        /// <summary>
        /// Entry i is the AnchorViewUid on the last marker of place i, or null when that marker has
        /// none.
        /// </summary>
        private List<AnchorViewUid> _endPoints = null;

        private List<PathPoints> _points;

        private int _layer;
        private int   _currentPoint;

        /// <summary>
        /// Builds the paths on first access, so lookups work even before Show calls Initialiaze.
        /// </summary>
        private List<PathPoints> Points
        {
            get
            {
                if(_points == null) Initialiaze();
                
                return _points;
            }
        }

        private class PathPoints
        {
            public Transform[] Points;

            public PathPoints(Transform[] points)
            {
                Points = points;
            }
            
            public PathPoints(PathMarker[] markers)
            {
                Points = new Transform[markers.Length];
                for (int i = 0; i < markers.Length; i++)
                {
                    Points[i] = markers[i].transform;
                }
            }
        }

        private void Awake()
        {
            // If Initialiaze runs before Awake, the markers get layer 0, because _layer still
            // holds its default.
            _layer = LayerMask.NameToLayer("Map");
            
        }

        /// <summary>
        /// Returns the last child of the place transform. An unknown anchor resolves to place 0.
        /// </summary>
        public GameObject GetAnchor(int anchor)
        {
            var place = _placesOnPath[FindPlace(anchor)].transform;
            var count = place.childCount;
            return place.GetChild(count - 1).gameObject;
        }

        /// <summary>
        /// Each anchor's place gets the click on its first UIMapButton, with the anchor number as
        /// the argument.
        /// </summary>
        public void Listen(Action<int> click, List<int> anchors)
        {
            foreach (var anchor in anchors)
            {
                var index = FindPlace(anchor);
                var button  = _placesOnPath[index].GetComponentInChildren<UIMapButton>();
                if(button != null) button.Listen(click, anchor);
            }
        }

        public void Unlisten()
        {
            for (int i = 0; i < _placesOnPath.Length; ++i)
            {
                var button = _placesOnPath[i].GetComponentInChildren<UIMapButton>();
                if(button != null) button.Unlisten();
            }
        }

        /// <summary>
        /// Each part is built only once, so repeat calls do nothing.
        /// </summary>
        public void Initialiaze()
        {
            if (_points == null)
            {
                _points = new List<PathPoints>();
                
                for (int i = 0; i < _placesOnPath.Length; ++i)
                {
                    var markers = _placesOnPath[i].GetComponentsInChildren<PathMarker>();
                    foreach (var marker in markers)
                    {
                        marker.gameObject.layer = _layer;
                    }
                    // Each place needs at least one marker, because GetAllAnchorView reads the
                    // last one.
                    _points.Add( new PathPoints(markers));
                }
            }

            if (_endPoints == null)
            {
                GetAllAnchorView();
            }
        }

        /// <summary>
        /// Every end point is activated first. Places reached by a visible anchor get the open
        /// sprite and all others the closed one: visible places {0,2} out of 4 leave places 1 and 3
        /// closed.
        /// </summary>
        public void SetVisiblePoints(List<int> visibleAnchors)
        {
            if (_endPoints == null) GetAllAnchorView();
            
            foreach (var point in _endPoints)
            {
                point.gameObject.SetActive(true);
            }
            
            List<int> visiblePoints = new List<int>();
            foreach (var anchor in visibleAnchors)
            {
                visiblePoints.Add(FindPlace(anchor));
            }
            
            for (int i = 0; i < Points.Count; ++i)
            {
                _endPoints[i].GetComponent<SpriteRenderer>().sprite = visiblePoints.IndexOf(i) != -1 ? _openRegion : _closeRegion;
            }
        }

        /// <summary>
        /// The anchor is used directly as anchor - 1, not through FindPlace, so anchor n is taken
        /// to end place n-1.
        /// </summary>
        public void SetPointsForDiscover(List<int> forDiscover)
        {
            foreach (var anchor in forDiscover)
            {
                _endPoints[anchor - 1].GetComponent<SpriteRenderer>().sprite = _borderRegion;
            }
        }

        public void InstantMoveToAnchor(int anchor, float shift = 0f)
        {
            InstantMoveToPlace(FindPlace(anchor),shift);
        }

        public void MoveToAnchor(int anchor)
        {
            MoveToPlace(FindPlace(anchor));
        }

        private void GetAllAnchorView()
        {
            _endPoints = new List<AnchorViewUid>();

            for (int i = 0; i < Points.Count; ++i)
            {
                var points = _points[i].Points;
                var anchorView = points[points.Length - 1].GetComponent<AnchorViewUid>();
                _endPoints.Add(anchorView);
            }
        }

        /// <summary>
        /// Returns the first place whose end anchor matches. An unknown anchor logs an error and
        /// falls back to place 0.
        /// </summary>
        private int FindPlace(int anchor)
        {
            if (_endPoints == null) GetAllAnchorView();

            for (int i = 0; i < Points.Count; ++i)
            {
                AnchorViewUid point = _endPoints[i];
                if (point != null && point.Anchor == anchor)
                {
                    return i;
                }
            }

            Debug.LogError("Не найден путь для якоря " + anchor);
            return 0;
        }

        /// <summary>
        /// With shift 0 the player stands on the last point, and the target place's end marker is
        /// hidden. Otherwise the point is RoundToInt(length * shift): length 5 and shift 0.4 give
        /// point 2, and all end markers stay visible. If the result is past the last index, the
        /// player is not moved, and point 0 is raised to 1.
        /// </summary>
        private void InstantMoveToPlace(int place,float shift = 0f)
        {
            if(_endPoints == null) GetAllAnchorView();
            
            var points = Points[place].Points;
            var lenght = points.Length;
            var count = shift != 0f ? Mathf.RoundToInt(lenght * shift) : lenght - 1;

            for (int i = 0; i < _points.Count; ++i)
            {
                var p = _points[i].Points;
                p[p.Length - 1].gameObject.SetActive(i != place || shift != 0f);
            }
            
            if (count > lenght - 1) return;
            if(count == 0) count = 1;
            _player.transform.position = _points[place].Points[count].position;
        }

        public Vector3 GetPlayerPosition()
        {
            return _player.transform.position;
        }

        /// <summary>
        /// The tween starts toward point 1, so point 0 is never a target.
        /// </summary>
        public void MoveToPlace(int place)
        {
            Move(place, 1);
        }

        /// <summary>
        /// Positions are copied when the move starts; if markers move later, the running tween does
        /// not follow.
        /// </summary>
        private void Move(int place, int fromPoint)
        {
            _movePoints = new List<Vector3>();

            foreach (var transform in _points[place].Points)
            {
                _movePoints.Add(transform.position);
            }

            _currentPoint = fromPoint;

            MoveToPoint();
        }

        private void MoveToPoint()
        {
            _player.transform.DOMove(_movePoints[_currentPoint], 0.5f).SetEase(Ease.Linear).OnComplete(EndMovePoint);
        }

        /// <summary>
        /// Each finished segment starts the next until the last point is reached, and then the
        /// chain stops.
        /// </summary>
        private void EndMovePoint()
        {
            _currentPoint++;

            Debug.Log("current=" + _currentPoint);

            if (_currentPoint < _movePoints.Count)
            {
                MoveToPoint();
            }
        }
    }
}
