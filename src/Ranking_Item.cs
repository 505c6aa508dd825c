/*
 * Fills one ranking row's rank, name, time, ball, flag and optional own-rank band from values its
 * caller supplies.
 */
using UnityEngine;
using UnityEngine.UI;

// 無限スクロールをするアイテムの見た目を処理する
public class Ranking_Item : MonoBehaviour
{
	[SerializeField, Header("順位")]
	private Text mRank;

	[SerializeField, Header("名前")]
	private Text mScore;

	[SerializeField, Header("クリア時間")]
	private Text mDate;

	[SerializeField, Header("ボール")]
	private Image mBall;

	[SerializeField, Header("国")]
	private Image mCountry;

	// 自分の順位を表示している時の帯部分
	[SerializeField, Header("自分の順位用帯")]
	private Image mMyRankBand;

	// 表示する内容を決める
	public void SetData(int _rank, string _name, string _time, Sprite _ball, Sprite _country, Sprite _myRankBand)
	{
		//--- 順位
		if(_rank <= -1) {
			// A rank of -1 or lower leaves the rank field blank. This is the case for an
			// unregistered own-rank row.
			mRank.text = string.Empty;
		} else if(_rank > 9999) {
			// Ranks above 9999 show the out-of-rankings text instead of a number, with a smaller
			// font for English.
			mRank.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.OUTSIDE_RANKINGS);
			if(Define.IsEnglishLanguage())
				mRank.fontSize = 22;
		} else {
			mRank.text = _rank.ToString();
		}

		//--- 未登録の時
		if(Define.IsEnglishLanguage() && _name == TextData.GetGameText(TextData.GAME_TEXT_TYPE.UNREGISTERED)) {
			// For English, the unregistered label is moved to x = -180. Nothing in this method
			// moves it back for later names.
			mScore.rectTransform.SetLocalPositionX(-180);
		}

		//--- 名前
		mScore.text = _name;

		//--- タイム
		mDate.text = _time;

		//--- 国
		mCountry.sprite = _country;
		mCountry.gameObject.SetActive(true);

		//--- ボール
		mBall.sprite = _ball;
		mBall.gameObject.SetActive(true);

		//--- 自分の順位部分の帯
		if(_myRankBand != null) {
			// A non-null band sprite marks this row as the player's own rank. Null hides the band,
			// so a recycled row does not keep it.
			mMyRankBand.sprite = _myRankBand;
			mMyRankBand.gameObject.SetActive(true);
		} else {
			mMyRankBand.gameObject.SetActive(false);
		}
	}
}
