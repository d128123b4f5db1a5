// Stand-in for Unity UI Extensions (namespace UnityEngine.UI.Extensions): a horizontal carousel of pages.
// Pages are the children of its content; the previous/next buttons show only where there is a page to go to.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : UIBehaviour
	{
		public Transform _screensContainer;
		public GameObject PrevButton;
		public GameObject NextButton;
		public int CurrentPage;

		Transform Content { get { return _screensContainer != null ? _screensContainer : transform; } }

		public void AddChild(GameObject GO)
		{
			GO.transform.SetParent(Content, false);
		}

		public void CheckPageButtons()
		{
			if (PrevButton != null) PrevButton.SetActive(CurrentPage > 0);
			if (NextButton != null) NextButton.SetActive(CurrentPage < Content.childCount - 1);
		}
	}
}
