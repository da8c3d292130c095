/*
 * Abstract list screen that switches chapters by storing the index, letting the subclass prepare
 * it, then refreshing the list.
 */
using System.Collections.Generic;

public abstract class ChapterViewBase<T>: ItemListScreen<T> where T: ModeSelectedObject, new(){
  protected int ChapterIndex;

  protected abstract void PrepareChapter();
  
  protected abstract SequencedObjectsBase<T> CreateSource();
  
  public void SelectChapter(int chapterIndex)
  {
    this.ChapterIndex = chapterIndex;
    // The index is stored first so that PrepareChapter can read it before Refresh runs.
    this.PrepareChapter();
    this.Refresh();
  }

  protected override void FillItems(ref List<T> items)
  {
  }

  public void OnChapterButtonClick(int chapterIndex)
  {
    // Button clicks take the same path as SelectChapter.
    this.SelectChapter(chapterIndex);
  }
}
