/*
 * A MonoBehaviour base for UI panels that shows or hides one container object and lets callers
 * open or close canvases and other controllers by enum value. Init must run first, because it
 * stores the manager and canvas that the reflection calls and IsActive depend on. The int
 * overloads cast to an enum, the enum overloads pass its name, and the private string overloads
 * resolve that name to a type. They then call UIManager.GetCanvas or
 * UICanvas.ShowController/HideController generically through reflection. SetTargetCanvas stores a
 * canvas that only the next ShowController or HideController uses in place of the controller's own
 * canvas.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace BriveNex.UI
{
    public class UIController : MonoBehaviour
    {
        protected GameObject _container;

        protected UIManager _uiManager;
        protected UICanvas _uiCanvas;
        protected UICanvas _targetCanvas;
        [SerializeField]
        bool _containerStartActive;

        private bool _isActive;
        /// <summary>
        /// The setter passes the old and new value to UpdateView before storing, so an override
        /// sees the transition.
        /// </summary>
        public bool IsActive 
        { 
            get {return _isActive;} 
            set {
                UpdateView(_isActive, value);
                _isActive = value;
            }
        }

        protected UIManager Manager { get { return _uiManager; } set { _uiManager = value; } }
        protected UICanvas Canvas { get { return _uiCanvas; } set { _uiCanvas = value; } }
        /// <summary>
        /// When no container is set, the getter falls back to this transform's first child;
        /// GetChild throws if there are no children.
        /// </summary>
        protected GameObject Container { 
            get { 
                if(_container == null)
                 _container = transform.GetChild(0).gameObject; 
                
                return _container; 
            } 
            set { _container = value; } 
        }


        /// <summary>
        /// SetContainerActive is called directly after setting IsActive. When _containerStartActive
        /// is false it equals the initial _isActive, so UpdateView sees no change and would leave a
        /// container active from the scene untouched.
        /// </summary>
        public virtual void Init(UIManager manager, UICanvas canvas)
        {
            Container = transform.GetChild(0).gameObject;

            Manager = manager;
            Canvas = canvas;
            IsActive = _containerStartActive;
            SetContainerActive(_containerStartActive);
        }

        /// <summary>
        /// The base version only toggles the container when the state really changes.
        /// </summary>
        protected virtual void UpdateView(bool wasActive, bool isActive)
        {
            if (wasActive == isActive)
                return;

            SetContainerActive(isActive);
        }

        protected void SetContainerActive(bool isContainerActive)
        {
            Container.SetActive(isContainerActive);
        }

        public virtual void Release()
        {

        }

        /// <summary>
        /// If the name resolves to no type, _targetCanvas keeps whatever value it had.
        /// </summary>
        void SetTargetCanvas(string uiCanvasTypeName)
        {
            var uiCanvasType = UIUtilities.GetType(uiCanvasTypeName);

            if(uiCanvasType != default)
            {
                // GetCanvas is looked up as a public parameterless method and closed over the
                // resolved type, since that type is only known at runtime.
                var callGet = typeof(UIManager).GetMethod("GetCanvas", BindingFlags.Instance | BindingFlags.Public, null, new Type[] { }, null);
                callGet = callGet.MakeGenericMethod(uiCanvasType);
                _targetCanvas = (UICanvas)callGet.Invoke(_uiManager, null);
            }
        }

        void ShowCanvas(string uiCanvasTypeName)
        {
            var uiCanvasType = UIUtilities.GetType(uiCanvasTypeName);

            if (uiCanvasType != default)
            {
                var callGet = typeof(UIManager).GetMethod("GetCanvas", BindingFlags.Instance | BindingFlags.Public, null, new Type[] { }, null);
                callGet = callGet.MakeGenericMethod(uiCanvasType);
                var uiCanvas = (UICanvas)callGet.Invoke(_uiManager, null);

                // A null canvas from the manager is skipped rather than enabled.
                if (uiCanvas != null)
                    uiCanvas.Enable();               
            }          
        }

        void HideCanvas(string uiCanvasTypeName)
        {
            var uiCanvasType = UIUtilities.GetType(uiCanvasTypeName);

            if (uiCanvasType != default)
            {
                var callGet = typeof(UIManager).GetMethod("GetCanvas", BindingFlags.Instance | BindingFlags.Public, null, new Type[] { }, null);
                callGet = callGet.MakeGenericMethod(uiCanvasType);
                var uiCanvas = (UICanvas)callGet.Invoke(_uiManager, null);

                if (uiCanvas != null)
                    uiCanvas.Disable();
            }
        }

        void ShowController(string uiControllerTypeName)
        {
            var uiControllerType = UIUtilities.GetType(uiControllerTypeName);

            if (uiControllerType == default)
                return;

            var callShow = typeof(UICanvas).GetMethod("ShowController", BindingFlags.Instance | BindingFlags.Public, null, new Type[] { }, null);
            callShow = callShow.MakeGenericMethod(uiControllerType);

            // The target canvas is used for one call and then cleared. For example,
            // SetTargetCanvas(X) followed by two ShowController calls shows the first on X and the
            // second on _uiCanvas.
            if (_targetCanvas != default)
            {
                callShow.Invoke(_targetCanvas, null);
                _targetCanvas = null;
            }
            else
            {
                callShow.Invoke(_uiCanvas, null);
            }
        }

        void HideController(string uiControllerTypeName)
        {
            var uiControllerType = UIUtilities.GetType(uiControllerTypeName);

            if (uiControllerType == default)
                return;

            var callHide = typeof(UICanvas).GetMethod("HideController", BindingFlags.Instance | BindingFlags.Public, null, new Type[] { }, null);
            callHide = callHide.MakeGenericMethod(uiControllerType);

            if (_targetCanvas != default)
            {
                callHide.Invoke(_targetCanvas, null);
                _targetCanvas = null;
            }
            else
            {
                callHide.Invoke(_uiCanvas, null);
            }
        }

        /// <summary>
        /// An int outside the enum's defined values still casts, and its ToString gives the digits,
        /// which are then looked up as a type name.
        /// </summary>
        [EnumAction(typeof(UICanvasTypes))]
        public void SetTargetCanvas(int canvasTypeValue)
        {
            SetTargetCanvas((UICanvasTypes)canvasTypeValue);
        }

        /// <summary>
        /// The enum member's name is used as the type name, so each UICanvasTypes member has to
        /// match a canvas class that UIUtilities.GetType can find.
        /// </summary>
        public void SetTargetCanvas(UICanvasTypes canvasType)
        {
            SetTargetCanvas(canvasType.ToString());
        }

        [EnumAction(typeof(UICanvasTypes))]
        public void ShowCanvas(int canvasTypeValue)
        {
            ShowCanvas((UICanvasTypes)canvasTypeValue);
        }

        public void ShowCanvas(UICanvasTypes canvasType)
        {
            ShowCanvas(canvasType.ToString());
        }

        [EnumAction(typeof(UICanvasTypes))]
        public void HideCanvas(int canvasTypeValue)
        {
            HideCanvas((UICanvasTypes)canvasTypeValue);
        }

        public void HideCanvas(UICanvasTypes canvasType)
        {
            HideCanvas(canvasType.ToString());
        }

        [EnumAction(typeof(UIControllerTypes))]
        public void ShowController(int controllerTypeValue)
        {
            ShowController((UIControllerTypes)controllerTypeValue);
        }

        /// <summary>
        /// Each UIControllerTypes member name has to match a controller class name, in the same way
        /// as the canvas types.
        /// </summary>
        public void ShowController(UIControllerTypes controllerType) 
        {
            ShowController(controllerType.ToString());
        }

        [EnumAction(typeof(UIControllerTypes))]
        public void HideController(int controllerTypeValue)
        {
            HideController((UIControllerTypes)controllerTypeValue);
        }

        /// <summary>
        /// Hides on the pending target canvas if one was set, otherwise on this controller's own
        /// canvas.
        /// </summary>
        public void HideController(UIControllerTypes controllerType)
        {
            HideController(controllerType.ToString());
        }
    }
}
