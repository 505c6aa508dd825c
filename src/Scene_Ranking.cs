/*
 * Runs the ranking screen and picks the current or previous ranking from the static mRankingType.
 * It sets the title, starts the menu BGM and asks Ranking_ItemManager for the data. Switching
 * rankings flips mRankingType and reloads this same scene, and Start keeps the flipped value
 * because the previous scene was the ranking.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene_Ranking : MonoBehaviour {

	// 見出し
	[SerializeField, Header("見出し")]
	private TextMesh mTitle;

	public enum RANKING_TYPE	// ランキングの種類
	{
		THIS_TIME_RANKING,
		LAST_TIME_RANKING,
	};
	/// <summary>
	/// Being static, the value outlives the scene reload started by ClickChangeButton.
	/// </summary>
	private static RANKING_TYPE mRankingType;

	// ランキングアイテムマネージャー
	[SerializeField, Header("ランキングリスト")]
	private Ranking_ItemManager mItemManager;

	// 自分の順位を表示している時の帯部分
	[SerializeField, Header("自分の順位用帯")]
	private Image mMyRankBand;
	[SerializeField, Header("自分の順位用帯画像")]
	private Sprite[] mMyRankBandTex;

	// ランキング切り替えボタン
	[SerializeField, Header("ランキング切り替えボタン")]
	private GameObject[] mRankChangeButton;

	// Use this for initialization
	void Start ()
	{
		// ゲーム外から遷移してきた場合は今回のランキングを見る
		if( SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.RANKING ) == false ) {
			// Arriving from any other scene always resets the screen to the current ranking.
			mRankingType = RANKING_TYPE.THIS_TIME_RANKING;
		}

		// 見出しの切り替え
		switch(mRankingType) {
			// 今回のタイムアタックランキング
			case RANKING_TYPE.THIS_TIME_RANKING:
				mTitle.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.CURRENT_RANKINGS);
				break;
			// 前回のタイムアタックランキング
			case RANKING_TYPE.LAST_TIME_RANKING:
				mTitle.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.PREVIOUS_RANKINGS);
				break;
		}

		if(Define.IsEnglishLanguage())
			mTitle.characterSize = 9;

		// BGMの再生
		if( !SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU ) ) {
			SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM );            
			SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MENU, true, 0.0f );
		}

		// データを取りに行くようにリクエストする
		mItemManager.RequestGetRank(mRankingType == RANKING_TYPE.THIS_TIME_RANKING);

		// インタースティシャル広告を読み込む
		AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.LOAD);

		// 画像の切り替え
		mMyRankBand.sprite = mMyRankBandTex[Define.IsEnglishLanguage() ? 1 : 0];

		// ランキング切り替えボタンのアクティブ状態を設定する
		for(int i=0; i<mRankChangeButton.Length; ++i) {
			mRankChangeButton[i].SetActive(false);
		}
		// The enum value is used as an index, so button 0 belongs to the current ranking and
		// button 1 to the previous one.
		mRankChangeButton[(int)mRankingType].SetActive(true);

		//バナー広告の表示
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
	}


	// Update is called once per frame
	void Update ()
	{
		//デバイス処理
		if( Input.GetKeyDown( KeyCode.Escape ) ) {
			// Escape returns only when no network access, fade, help screen or dialog is active.
			// This keeps a fetch or an open dialog from being cut short.
			if(!SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg() && !SingletonCustom<SceneManager>.Instance.GetFadeFlg() && !SingletonCustom<Scene_EditHelp>.Instance.IsShow() && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog()) {
				SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT);
			}
		}
	}

	// 戻るボタンがクリックされた時に呼び出される
	public void ClickBackButton()
	{
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() )
			return;

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );

		// エディットモードへ戻る
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT);
	}

	// ランキング切り替えボタンがクリックされた時
	public void ClickChangeButton()
	{
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() )
			return;

		// The type is toggled before the reload, so the reloaded scene shows the other ranking.
		if(mRankingType == RANKING_TYPE.THIS_TIME_RANKING)
			mRankingType = RANKING_TYPE.LAST_TIME_RANKING;
		else
			mRankingType = RANKING_TYPE.THIS_TIME_RANKING;

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// ランキング切り替え
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.RANKING, LoadingManager.FADE_TYPE.OUT);
	}

	// プライバシーポリシーボタンがクリックされた時
	public void ClickPrivacyPolicyButton()
	{
		if( Define.GetLanguage() == Define.Language.Japanese ) {
			// Both language branches open the same page.
			Application.OpenURL("https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/agreement_all.html");
		} else {
			Application.OpenURL("https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/agreement_all.html");
		}
	}
}
