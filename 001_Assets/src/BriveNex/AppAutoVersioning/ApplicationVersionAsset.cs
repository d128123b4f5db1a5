/*
 * A project asset created from the Assets menu that holds the application version string, "1.0.0"
 * unless it is set.
 */
using UnityEngine;

namespace BriveNex.AppAutoVersioning
{
    [CreateAssetMenu(fileName = "ApplicationVersion", menuName = "System Data/Application Version")]
    public class ApplicationVersionAsset : ScriptableObject
    {
        [SerializeField]
        private string _applicationVersion = "1.0.0";

        public string ApplicationVersion { get { return _applicationVersion; } set { _applicationVersion = value; } }
    }
}
