// Stand-in for the UI.Pagination paged-rect asset: a list of pages, one shown at a time (1-based), no animation.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Pagination
{
    [Serializable] public class PageChangedEventType : UnityEvent<Page, Page> { }

    public class PagedRect : MonoBehaviour
    {
        public Page NewPageTemplate;
        public GameObject Pagination;
        public List<Page> Pages = new List<Page>();
        public int CurrentPage;
        public PageChangedEventType PageChangedEvent = new PageChangedEventType();

        public int NumberOfPages => Pages.Count;

        // The copy goes beside the template, hidden until it is shown.
        public Page AddPageUsingTemplate()
        {
            Page page = Instantiate(NewPageTemplate, NewPageTemplate.transform.parent);
            page.name = "Page " + (Pages.Count + 1);
            page.gameObject.SetActive(false);
            Pages.Add(page);
            return page;
        }

        public Page GetCurrentPage() => CurrentPage >= 1 && CurrentPage <= Pages.Count ? Pages[CurrentPage - 1] : null;

        public void SetCurrentPage(int number)
        {
            Page previous = GetCurrentPage();
            CurrentPage = Math.Max(Math.Min(number, Pages.Count), Pages.Count > 0 ? 1 : 0);
            Page current = GetCurrentPage();
            foreach (Page page in Pages) page.gameObject.SetActive(page == current);
            if (current != previous) PageChangedEvent.Invoke(current, previous);
        }

        public void ShowFirstPage() => SetCurrentPage(1);

        public void ShowLastPage() => SetCurrentPage(Pages.Count);

        // Removing the shown page shows the one that takes its place (or the new last one).
        public void RemovePage(Page page, bool destroyPageObject = false)
        {
            int number = Pages.IndexOf(page) + 1;
            if (number == 0) return;
            Pages.Remove(page);
            if (destroyPageObject) Destroy(page.gameObject); else page.gameObject.SetActive(false);
            if (number < CurrentPage) CurrentPage--;
            else if (number == CurrentPage) { CurrentPage = 0; SetCurrentPage(number); }
        }
    }
}
