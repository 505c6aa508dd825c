/*
 * Pages through help screens taken from two HelpManager components. OpenHelp joins the edit-select
 * pages and the challenge pages into one array, as chosen by HELP_TYPE, and starts at page 0.
 * ShowPage keeps only the current page active. ClickNextPage advances and, past the last page,
 * hides every page.
 */
using UnityEngine;

/// <summary>
/// エディットモードのヘルプ表示
/// HelpManager のページを1枚ずつ出す (ボタンで次へ、最後のページの次で閉じる)
/// </summary>
public class Scene_EditHelp : SingletonCustom<Scene_EditHelp>
{
	public enum HELP_TYPE
	{
		ALL,				// 全部
		EDIT_SELECT_ONLY,	// エディットセレクトのみ
		CHALLENGE_ONLY,		// チャレンジのみ
	}

	// ヘルプの中身 (エディットセレクト、チャレンジ)
	[SerializeField]
	private HelpManager mEditSelectHelp;
	[SerializeField]
	private HelpManager mChallengeHelp;

	// 表示するページ
	private GameObject[] mPageList = new GameObject[0];
	private int mPageNo;
	private bool mShowFlg;

	public void OpenHelp(HELP_TYPE _type)
	{
		// A missing HelpManager adds no pages, e.g. ALL with only mChallengeHelp set gives just
		// the challenge pages.
		GameObject[] editSelect = (_type != HELP_TYPE.CHALLENGE_ONLY) ? GetPages(mEditSelectHelp) : new GameObject[0];
		GameObject[] challenge = (_type != HELP_TYPE.EDIT_SELECT_ONLY) ? GetPages(mChallengeHelp) : new GameObject[0];
		mPageList = new GameObject[editSelect.Length + challenge.Length];
		editSelect.CopyTo(mPageList, 0);
		challenge.CopyTo(mPageList, editSelect.Length);

		mPageNo = 0;
		// With no pages at all, the help counts as closed straight away.
		mShowFlg = mPageList.Length > 0;
		ShowPage();
	}

	// 次のページへ (最後なら閉じる)
	public void ClickNextPage()
	{
		if(!mShowFlg) return;

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		++mPageNo;
		// Once the index passes the end, mShowFlg goes false and ShowPage deactivates every page.
		if(mPageNo >= mPageList.Length)
			mShowFlg = false;
		ShowPage();
	}

	public bool IsShow() { return mShowFlg; }

	// 今のページだけ出す
	private void ShowPage()
	{
		for(int i = 0; i < mPageList.Length; ++i)
			mPageList[i].SetActive(mShowFlg && i == mPageNo);
	}

	private GameObject[] GetPages(HelpManager _help)
	{
		return _help != null ? _help.GetHelpList() : new GameObject[0];
	}
}
