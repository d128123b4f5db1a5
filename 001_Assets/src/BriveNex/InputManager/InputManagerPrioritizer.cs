using System.Collections.Generic;
using UnityEngine;

namespace BriveNex.InputManager
{
    // Hands one input event a frame to the input managers that set a priority, highest priority first,
    // so that a manager that uses the event keeps it from the ones below.
    public class InputManagerPrioritizer : MonoBehaviour
    {
        private List<KeyValuePair<int, InputManager>> _managers = new List<KeyValuePair<int, InputManager>>();

        public void AddInputManager(InputManager manager, int priority)
        {
            // Goes before the first lower priority, keeping the list highest first; an equal
            // priority lands after those already added.
            int index = _managers.FindIndex(entry => entry.Key < priority);
            _managers.Insert(index < 0 ? _managers.Count : index, new KeyValuePair<int, InputManager>(priority, manager));
        }

        private void Update()
        {
            InputManager.InputEvent evt = new InputManager.InputEvent();
            foreach (var manager in LiveManagers())
            {
                manager.ProcessInputOnUpdate(evt);
            }
        }

        private void FixedUpdate()
        {
            InputManager.InputEvent evt = new InputManager.InputEvent();
            foreach (var manager in LiveManagers())
            {
                manager.ProcesInputOnFixedUpdate(evt);
            }
        }

        private List<InputManager> LiveManagers()
        {
            // Destroyed managers compare equal to null in Unity, so they are dropped before each
            // pass.
            _managers.RemoveAll(entry => entry.Value == null);
            return _managers.ConvertAll(entry => entry.Value);
        }
    }
}
