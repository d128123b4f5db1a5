/*
 * Collects the UIController found on each direct child into a map keyed by the controller's
 * runtime type, and hands each one the manager and this canvas. Callers then show or hide a
 * controller by its type. Initialize must run before any lookup, because until then the map is
 * empty and every lookup logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BriveNex.UI
{
    public class UICanvas : MonoBehaviour
    {
        /// <summary>
        /// Holds one controller per exact runtime type. A lookup by a base type does not find a
        /// derived controller.
        /// </summary>
        private Dictionary<Type, UIController> _controllerInstances = new Dictionary<Type, UIController>();

        [SerializeField]
        bool _canvasStartActive;

        public void KillNonPrefabChildren()
        {
            foreach (Transform child in transform)
            {
                // Children that carry no UIController are destroyed. Only direct children are
                // checked, not deeper descendants.
                if (child.GetComponent<UIController>() == default)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        public void Initialize(UIManager manager)
        {
            // Rebuilt on every call, so initializing a second time does not throw on the types
            // added the first time.
            _controllerInstances = new Dictionary<Type, UIController>();

            foreach (Transform child in transform)
            {
                var controller = child.GetComponent<UIController>();
                if (controller != null)
                {
                    // Add throws if two children carry controllers of the same type.
                    _controllerInstances.Add(controller.GetType(), controller);
                    controller.Init(manager, this);
                }
            }

            // When the flag is off, the canvas keeps whatever active state it had in the scene.
            if (_canvasStartActive)
                Enable();
        }

        public virtual void Enable()
        {
            gameObject.SetActive(true);
        }

        public virtual void Disable()
        {
            gameObject.SetActive(false);
        }

        public T GetController<T>() where T : UIController
        {
            if (_controllerInstances.TryGetValue(typeof(T), out var controller))
            {
                return (T)controller;
            }

            // Returns null after logging, and the Show and Hide methods skip a null controller.
            Debug.LogError($"No controller of type {typeof(T)} found");

            return null;
        }

        public void ShowController<T>() where T : UIController
        {
            var controller = GetController<T>();
            if (controller != null)
                controller.IsActive = true;
        }

        public void HideController<T>() where T : UIController
        {
            var controller = GetController<T>();
            if (controller != null)
                controller.IsActive = false;
        }

        public void DisableAllControllers()
        {
            foreach (var controller in _controllerInstances.Values)
            {
                controller.IsActive = false;
            }
        }
    }
}
