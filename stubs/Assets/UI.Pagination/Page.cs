// Stand-in for the UI.Pagination asset's Page: one page of a PagedRect, with its title.
using UnityEngine;

namespace UI.Pagination
{
    public class Page : MonoBehaviour
    {
        public string PageTitle;
    }
}
