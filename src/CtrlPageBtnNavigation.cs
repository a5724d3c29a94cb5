/*
 * Drives a strip of page-number buttons whose layout is fixed by child index: children 1, 3–7 and
 * 9 hold the first page, a five-button window and the last page, while children 2 and 8 are shown
 * or hidden around the window. ActivateBtn needs Awake to have cached those Text components first.
 * It shows the children the page count needs, resets the window to pages 2–6, stores the
 * page-change callback and selects page 1. NextBtn, BackBtn and ChangePage all go through
 * ChangePanel, which slides the window, highlights the current page through PressBtn and then
 * reports the page to the callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controll btn naviation pages
/// Step 1 - set prefab in Ctrl_PageBtnNavigation
/// step 2 - add selected btn (???)
/// step 3 - activateBtn(countPage, callback)
/// </summary>
public class CtrlPageBtnNavigation : MonoBehaviour
{

    #region Const
    /// <summary>
    /// btn is pressed color
    /// </summary>
    [SerializeField] private Color _colorPress = new Color(0.05f, 0.7f, 1f, 1f);

    /// <summary>
    /// Text default btn for digit first, left and other
    /// </summary>    
    [SerializeField] private Color _textColor = new Color(0.565f, 0.565f, 0.565f, 1f);
    #endregion


    #region Privates members
    /// <summary>
    /// Callback for change page
    /// </summary>
    private System.Action<int> _callback;

    /// <summary>
    /// Transfrom parents all component strip btn
    /// </summary>
    private Transform _parentPagesControll;

    /// <summary>
    /// Number page
    /// </summary>
    private Text _first, _leftLeft, _left, _center, _right, _rightRight, _last;
    #endregion

    /// <summary>
    /// Number page
    /// </summary>
    private int _firstInt, _leftLeftInt, _leftInt, _centerInt, _rightInt, _rightRightInt;

    /// <summary>
    /// All count pages
    /// </summary>
    private int _countPage;

    /// <summary>
    /// Current page
    /// </summary>
    private int _curretPage;

    private void Awake()
    {
        // The Text lookups below go by fixed child indices, so the strip needs at least ten
        // children in this order.
        _parentPagesControll = transform;

        //pull component in some btn text (<< 1 2 3 4 text 5 6 7 ... text 23 >>)
        _first = _parentPagesControll.GetChild(1).GetComponentInChildren<Text>();
        _leftLeft = _parentPagesControll.GetChild(3).GetComponentInChildren<Text>();
        _left = _parentPagesControll.GetChild(4).GetComponentInChildren<Text>();
        _center = _parentPagesControll.GetChild(5).GetComponentInChildren<Text>();
        _right = _parentPagesControll.GetChild(6).GetComponentInChildren<Text>();
        _rightRight = _parentPagesControll.GetChild(7).GetComponentInChildren<Text>();
        _last = _parentPagesControll.GetChild(9).GetComponentInChildren<Text>();
    }

    /// <summary>
    /// Enable btn and set number page into btn
    /// </summary>
    /// <param name="countPages"></param>
    public void ActivateBtn(int countPages, System.Action<int> callbackIntPage)
    {

        // The strip is turned back on here in case DisableBtns hid it, before its children are
        // toggled.
        if (!_parentPagesControll.gameObject.activeInHierarchy)
        {
            _parentPagesControll.gameObject.SetActive(true);
        }


        // Every child is hidden first, so buttons left over from an earlier, larger page count
        // disappear; the branches below re-enable only what this count needs.
        foreach (Transform child in _parentPagesControll)
        {
            if (child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(false);
            }
        }

        // A null callback keeps the one stored by an earlier call; the private one-argument
        // overload relies on this.
        if (callbackIntPage != null)
        {
            _callback = callbackIntPage;
        }

        //set current page in local private members
        _first.text = "1";
        _leftLeft.text = "2";
        _left.text = "3";
        _center.text = "4";
        _right.text = "5";
        _rightRight.text = "6";
        // The last button always gets the total as its label, even when the page count is small
        // enough that it stays hidden.
        _last.text = countPages.ToString();

        //control 
        if (countPages > 7)
        {
            // More than seven pages: every child except 2 is shown, because page 1 sits directly
            // before the window 2–6.
            for (int i = 0; i < _parentPagesControll.childCount; i++)
            {
                if (i != 2)
                {
                    _parentPagesControll.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
        else if (countPages == 7)
        {
            // Exactly seven pages fit as 1, 2–6 and 7, so child 8 stays hidden along with child 2.
            for (int i = 0; i < _parentPagesControll.childCount; i++)
            {
                if (i != 2)
                {
                    //hide >>
                    if (i == 8)
                        continue;

                    _parentPagesControll.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Fewer than seven pages: children 0 to countPages+1 are shown, skipping 2. For
            // example, 5 pages shows children 0, 1, 3, 4, 5 and 6, labeled 1 to 5, while child 7
            // and the last-page button at child 9 stay hidden.
            for (int i = 0; i < countPages + 2; i++)
            {
                if (i != 2)
                {
                    _parentPagesControll.GetChild(i).gameObject.SetActive(true);
                }
            }

            // The final child lies past the loop's range, so it is shown separately.
            _parentPagesControll.GetChild(_parentPagesControll.childCount - 1).gameObject.SetActive(true);
        }

        
        _curretPage = 1;

        _firstInt = 1;
        _leftLeftInt = 2;
        _leftInt = 3;
        _centerInt = 4;
        _rightInt = 5;
        _rightRightInt = 6;



        // This must be stored before ChangePanel runs, because ChangePanel's branch choice and
        // PressBtn's Last case both read it.
        _countPage = countPages;

        PressBtn();
        // ChangePanel also fires the callback, so activation reports page 1 right away.
        ChangePanel(1);
    }

    /// <summary>
    /// Enable btn and set number page into btn
    /// </summary>
    /// <param name="countPages"></param>
    private void ActivateBtn(int countPages)
    {
        ActivateBtn(countPages, null);
    }

    /// <summary>
    /// Remove pressed button
    /// </summary>
    private void PressBtn()
    {
        // Every visible child is reset first: its child Text gets the default text color and its
        // own Image turns white, which clears the previous highlight.
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                if (child.childCount > 0 && child.GetComponentInChildren<Text>())
                {
                    child.GetComponentInChildren<Text>().color = _textColor;
                }

                if (child.GetComponent<Image>())
                {
                    child.GetComponent<Image>().color = Color.white;
                }
            }
        }

        // The current page is found by comparing it with the window buttons' text. Last is picked
        // only when no window button shows the page, and First is the fallback. For example, with
        // 20 pages, page 20 shows a window of 15–19, so Last is highlighted; page 10 shows 8–12,
        // so Center is highlighted.
        BtnPageNavi btnNavi = BtnPageNavi.First;

        if (_leftLeft.text == _curretPage.ToString())
        {
            btnNavi = BtnPageNavi.LeftLeft;
        }
        else if (_left.text == _curretPage.ToString())
        {
            btnNavi = BtnPageNavi.Left;
        }
        else if (_center.text == _curretPage.ToString())
        {
            btnNavi = BtnPageNavi.Center;
        }
        else if (_right.text == _curretPage.ToString())
        {
            btnNavi = BtnPageNavi.Right;
        }
        else if (_rightRight.text == _curretPage.ToString())
        {
            btnNavi = BtnPageNavi.RightRight;
        }
        else if (_curretPage == 1)
        {
            btnNavi = BtnPageNavi.First;
        }
        else if (_curretPage == _countPage)
        {
            btnNavi = BtnPageNavi.Last;
        }

        // The highlight goes on the Image of the Text's parent, which is the button itself, and
        // that button's text turns white.
        switch (btnNavi)
        {
            case BtnPageNavi.First:
                _first.transform.parent.GetComponent<Image>().color = _colorPress;
                _first.color = Color.white;
                break;
            case BtnPageNavi.LeftLeft:
                _leftLeft.transform.parent.GetComponent<Image>().color = _colorPress;
                _leftLeft.color = Color.white;
                break;
            case BtnPageNavi.Left:
                _left.transform.parent.GetComponent<Image>().color = _colorPress;
                _left.color = Color.white;
                break;
            case BtnPageNavi.Center:
                _center.transform.parent.GetComponent<Image>().color = _colorPress;
                _center.color = Color.white;
                break;
            case BtnPageNavi.Right:
                _right.transform.parent.GetComponent<Image>().color = _colorPress;
                _right.color = Color.white;
                break;
            case BtnPageNavi.RightRight:
                _rightRight.transform.parent.GetComponent<Image>().color = _colorPress;
                _rightRight.color = Color.white;
                break;
            case BtnPageNavi.Last:
                _last.transform.parent.GetComponent<Image>().color = _colorPress;
                _last.color = Color.white;
                break;
        }
    }

    /// <summary>
    /// Change page in system
    /// </summary>
    /// <param name="page">Number page</param>
    private void ChangePanel(int page)
    {
        // The page is stored before the texts change, so PressBtn can match it against the new
        // window.
        _curretPage = page;

        // Pages 1–4 keep the window at 2–6. Child 2 is hidden, and child 8 is shown only when
        // there are more than seven pages.
        if (page <= 4)
        {
            if (_parentPagesControll.GetChild(2).gameObject.activeInHierarchy)
            {
                _parentPagesControll.GetChild(2).gameObject.SetActive(false);
            }
            if (!_parentPagesControll.GetChild(8).gameObject.activeInHierarchy && _countPage > 7)
            {
                _parentPagesControll.GetChild(8).gameObject.SetActive(true);
            }
            _leftLeft.text = "2";
            _left.text = "3";
            _center.text = "4";
            _right.text = "5";
            _rightRight.text = "6";

            _leftLeftInt = 2;
            _leftInt = 3;
            _centerInt = 4;
            _rightInt = 5;
            _rightRightInt = 6;
        }
        else if (page > 4 && page < _countPage - 3)
        {
            if (!_parentPagesControll.GetChild(2).gameObject.activeInHierarchy)
            {
                _parentPagesControll.GetChild(2).gameObject.SetActive(true);
            }
            if (!_parentPagesControll.GetChild(8).gameObject.activeInHierarchy)
            {
                _parentPagesControll.GetChild(8).gameObject.SetActive(true);
            }
            _leftLeft.text = (page - 2).ToString();
            _left.text = (page - 1).ToString();
            _center.text = (page).ToString();
            _right.text = (page + 1).ToString();
            _rightRight.text = (page + 2).ToString();

            _leftLeftInt = page - 2;
            _leftInt = page - 1;
            _centerInt = page;
            _rightInt = page + 1;
            _rightRightInt = page + 2;
        }
        else if (page >= _countPage - 3)
        {
            // Child 2 is shown only with more than seven pages, and child 8 is always hidden in
            // this branch.
            if (!_parentPagesControll.GetChild(2).gameObject.activeInHierarchy && _countPage > 7)
            {
                _parentPagesControll.GetChild(2).gameObject.SetActive(true);
            }
            if (_parentPagesControll.GetChild(8).gameObject.activeInHierarchy)
            {
                _parentPagesControll.GetChild(8).gameObject.SetActive(false);
            }
            // The window is pinned to the five pages before the total, so 20 pages gives 15–19 for
            // pages 17 to 20. For 5 or 6 pages, indx is raised to 7 so the window stays 2–6, as in
            // the first branch.
            int indx = _countPage;

            if (_countPage == 6)
            {
                indx = _countPage + 1;
            }
            if (_countPage == 5)
            {
                indx = _countPage + 2;
            }

            _leftLeft.text = (indx - 5).ToString();
            _left.text = (indx - 4).ToString();
            _center.text = (indx - 3).ToString();
            _right.text = (indx - 2).ToString();
            _rightRight.text = (indx - 1).ToString();

            _leftLeftInt = indx - 5;
            _leftInt = indx - 4;
            _centerInt = indx - 3;
            _rightInt = indx - 2;
            _rightRightInt = indx - 1;
        }

        // The highlight is refreshed before the callback, so the strip already shows the new page
        // when listeners run.
        PressBtn();

        if (_callback != null)
        {
            _callback(_curretPage);
        }
    }

    /// <summary>
    /// Move forward in pagination
    /// </summary>
    public void NextBtn()
    {
        // Stops at the total; each step goes through ChangePanel, so the window slides and the
        // callback fires.
        if (_curretPage < _countPage)
        {
            _curretPage++;
            ChangePanel(_curretPage);
        }
    }

    /// <summary>
    /// Move backwards in pagination
    /// </summary>
    public void BackBtn()
    {
        // _firstInt is set only by ActivateBtn, and always to 1, so this stops at page 1.
        if (_curretPage > _firstInt)
        {
            _curretPage--;
            ChangePanel(_curretPage);
        }
    }

    /// <summary>
    /// Renage page in list btn page
    /// </summary>
    /// <param name="btn">Number button from 0 to count - see enum BtnPage</param>
    public void ChangePage(int btn)
    {
        // The argument is a button position from 0 to 6 cast to BtnPageNavi, not a page number.
        // Window positions map to their stored page numbers and Last maps to the total; any other
        // value only logs a message.
        switch ((BtnPageNavi)btn)
        {
            case BtnPageNavi.First:
                ChangePanel(_firstInt);
                break;
            case BtnPageNavi.LeftLeft:
                ChangePanel(_leftLeftInt);
                break;
            case BtnPageNavi.Left:
                ChangePanel(_leftInt);
                break;
            case BtnPageNavi.Center:
                ChangePanel(_centerInt);
                break;
            case BtnPageNavi.Right:
                ChangePanel(_rightInt);
                break;
            case BtnPageNavi.RightRight:
                ChangePanel(_rightRightInt);
                break;
            case BtnPageNavi.Last:
                ChangePanel(_countPage);
                break;
            default:
                Debug.Log("Неверно указана цифра кнопки(0-6)");
                break;
        }
    }

    /// <summary>
    /// Deactivate all btn in narigation
    /// </summary>
    public void DisableBtns()
    {
        // Hides the whole strip; the next ActivateBtn call turns it back on and rebuilds the
        // visible children.
        _parentPagesControll.gameObject.SetActive(false);
    }

    /// <summary>
    /// The ordinal values 0–6 follow the button order on the strip and are the int values that
    /// ChangePage expects.
    /// </summary>
    public enum BtnPageNavi
    {
        First,
        LeftLeft,
        Left,
        Center,
        Right,
        RightRight,
        Last
    }
}
