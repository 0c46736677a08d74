using UnityEngine;
using UnityEngine.UI;

public class ScrollSlideBar : MonoBehaviour
{
    /// <summary>
    /// One scroll bar step per item, from 0 to n.
    /// </summary>
    public void SetItemNum(int n)
    {
        GetComponentInChildren<Scrollbar>().numberOfSteps = n + 1;
    }
}
