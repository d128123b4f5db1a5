// Stand-in for the SVG Importer package (namespace SVGImporter): an SVG asset and the UI image that shows one.
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
	public class SVGAsset : ScriptableObject { }

	public class SVGImage : Graphic
	{
		[SerializeField] SVGAsset _vectorGraphics;
		public SVGAsset vectorGraphics { get { return _vectorGraphics; } set { _vectorGraphics = value; } }
	}
}
