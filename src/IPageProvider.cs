using UnityEngine;

/// <summary>Provides pages and spacing for PageScrollRect instances.</summary>
public interface IPageProvider {
  float GetSpacing();

  int GetNumberOfPages();

  /// <summary>
  /// Valid indices run from 0 up to GetNumberOfPages() minus one.
  /// </summary>
  RectTransform ProvidePage(int index);

  void RemovePage(int index, RectTransform page);
}
