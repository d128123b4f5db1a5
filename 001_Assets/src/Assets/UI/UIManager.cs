/*
 * Collects the UICanvas components on its direct children, keyed by their concrete type, and lets
 * callers find, show or hide them by type or type name. Awake first destroys every direct child
 * without a UICanvas and has each canvas do its own cleanup, then builds the registry and passes
 * itself to each canvas's Initialize. Release repeats the cleanup, drops the registry and destroys
 * this object, after which lookups can no longer be used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BriveNex.UI
{
    public class UIManager : MonoBehaviour
    {
        private Dictionary<Type, UICanvas> _canvasInstances;

        protected virtual void Awake()
        {
            KillNonPrefabChildren();
            Initialize();
        }

        void KillNonPrefabChildren()
        {
            foreach (Transform child in transform)
            {
                var canvas = child.GetComponent<UICanvas>();

                if(canvas != default)
                {
                    canvas.KillNonPrefabChildren();
                }
                else
                {
                    // Destroy is deferred to the end of the frame, so Initialize still enumerates
                    // these children but skips them for lacking a UICanvas.
                    Destroy(child.gameObject);
                }
            }
        }

        void Initialize()
        {
            _canvasInstances = new Dictionary<Type, UICanvas>();

            foreach (Transform child in transform)
            {
                var uiCanvas = child.GetComponent<UICanvas>();
                if (uiCanvas != null)
                {
                    var canvasType = uiCanvas.GetType();
                    // Add throws if two children carry the same canvas type.
                    _canvasInstances.Add(canvasType, uiCanvas);
                    uiCanvas.Initialize(this);
                }
            }
        }

        public UICanvas GetCanvas(string canvasTypeName)
        {
            var canvasType = UIUtilities.GetType(canvasTypeName);

            if (canvasType == default)
                return null;

            if(_canvasInstances.TryGetValue(canvasType, out var canvas))
            {
                return canvas;
            }

            // Unlike the generic overload, a missing canvas here is logged as a plain message
            // rather than an error.
            Debug.Log($"No canvas of type {canvasType} found");
            
            return null;
        }

        public UICanvas GetCanvas<T>() where T : UICanvas
        {
            if(_canvasInstances.TryGetValue(typeof(T), out var canvas))
            {
                return canvas;
            }

            Debug.LogError($"No canvas of type {typeof(T)} found");

            return null;
        }

        public void ShowCanvas<T>() where T : UICanvas
        {
            var uiCanvas = GetCanvas<T>();
            if (uiCanvas != null)
                uiCanvas.Enable();
        }

        public void HideCanvas<T>() where T : UICanvas
        {
            var uiCanvas = GetCanvas<T>();
            if (uiCanvas != null)
                uiCanvas.Disable();
        }

        public void Release()
        {
            KillNonPrefabChildren();
            _canvasInstances.Clear();
            _canvasInstances = null;

            Destroy(this.gameObject);
        }
    }
}
