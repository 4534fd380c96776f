using UnityEngine;

/// <summary>
/// Panel whose contents are laid out in pages side by side; UIDragPage turns a swipe into PageNext
/// or PagePrev, which move the contents by one page.
/// </summary>
[AddComponentMenu("NGUI/Custom/Paged Panel")]
public class UIPagedPanel : MonoBehaviour
{
	/// <summary>
	/// Distance from one page to the next; the contents move the opposite way to show a later page.
	/// </summary>
	public Vector3 pageOffset = new Vector3(960f, 0f, 0f);
	public int pageCount = 1;
	public int currentPage = 0;
	
	Vector3 firstPagePosition;
	
	void Awake()
	{
		firstPagePosition = transform.localPosition;
	}
	
	public void PageNext()
	{
		SetPage(currentPage + 1);
	}
	
	public void PagePrev()
	{
		SetPage(currentPage - 1);
	}
	
	/// <summary>
	/// Pages outside 0 .. pageCount - 1 are clamped, so swiping past either end does nothing.
	/// </summary>
	public void SetPage(int page)
	{
		int lastPage = pageCount > 1 ? pageCount - 1 : 0;
		currentPage = Mathf.Clamp(page, 0, lastPage);
		transform.localPosition = firstPagePosition - pageOffset * currentPage;
	}
}
