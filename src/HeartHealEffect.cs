/*
 * Plays a heal burst of several particle systems spaced evenly on a circle around an anchor. The
 * particles either converge from the circle to the centre, or spread outward from the centre
 * together with a ripple. Play rebuilds the particles through Init and resets the timer. Update
 * then moves them on unscaled time, spins the anchor and steps each particle system by hand, so
 * the effect keeps running while time scale is zero.
 */
using UnityEngine;

public class HeartHealEffect : MonoBehaviour
{
	[Header("回復エフェクト")]
	[SerializeField] ParticleSystem mHealEffectPref;
	ParticleSystem[] mHealEffect;
	[SerializeField][Header("エフェクト生成アンカー")] Transform mHealEffectAnchor;

	[Header("波紋エフェクト")]
	[SerializeField]ParticleSystem mWaveEffect;


	[SerializeField][Header("粒子数")]int HEAL_EFFECT_NUM = 5;
	[SerializeField][Header("移動距離")]float mMoveLength;
	Vector3[] mMoveVec;
	[Header("回転速度")]
	[SerializeField]float mRotSpeed;
	bool mShowEffectFlg;
	[SerializeField][Header("再生時間")]float PLAY_TIME;
	float mPlayTime;

	public int mEffectNo;
	float REDUCE_EFFECT_CORR = 1.0f;
	private void Init()
	{
		// 前回の粒子を消す
		if (mHealEffect != null)
		{
			for (int i = 0; i < mHealEffect.Length; i++)
			{
				Destroy(mHealEffect[i].gameObject);
			}
		}
		mMoveVec = new Vector3[HEAL_EFFECT_NUM];
		mHealEffect = new ParticleSystem[HEAL_EFFECT_NUM];
		mMoveVec[0] = Vector3.up;
		// Each direction is the previous one rotated by -360/N degrees about Z; with N of 5, that
		// is up, then steps of -72 degrees.
		for (int i = 1;i < mMoveVec.Length;i++)
		{
			mMoveVec[i] = CalcManager.PosRotation2D(mMoveVec[i - 1], CalcManager.mVector3Zero, -360.0f / HEAL_EFFECT_NUM, CalcManager.AXIS.Z);
		}
		// Play reads this shared vector right after Init as its centre start position, so nothing
		// may change it in between.
		CalcManager.mCalcVector3 = CalcManager.mVector3Zero;
		CalcManager.mCalcVector3.z = -10.0f;
		for (int i = 0; i < mMoveVec.Length;++i)
		{
			mHealEffect[i] = Instantiate(mHealEffectPref, mHealEffectAnchor.position + CalcManager.mCalcVector3, Quaternion.identity);
			mHealEffect[i].transform.parent = mHealEffectAnchor;
		}
		mPlayTime = PLAY_TIME;
	}
	public void Play(bool _show)
	{
		Init();
		mShowEffectFlg = _show;
		for (int i = 0; i < mMoveVec.Length; i++)
		{
			// Show mode starts each particle on the circle at radius mMoveLength; otherwise it
			// starts at the offset set in Init.
			mHealEffect[i].transform.localPosition = (mShowEffectFlg) ? mMoveVec[i] * mMoveLength : CalcManager.mCalcVector3;
			mHealEffect[i].Play();
		}
		mPlayTime = 0;
		if (!mShowEffectFlg)
		{
			mWaveEffect.Play();
		}
	}
	bool mPauseFlg;
	void Update()
	{
		if (mPauseFlg)
		{
			return;
		}
		mPlayTime += Time.unscaledDeltaTime;
		// Past PLAY_TIME, positions and anchor rotation stop changing, but the particle systems
		// are still simulated.
		if (mPlayTime < PLAY_TIME)
		{

			for (int i = 0; i < mMoveVec.Length; i++)
			{
				if (mShowEffectFlg)
				{
					// The radius shrinks linearly: at half of PLAY_TIME it is mMoveLength times
					// 0.5, and it reaches zero at the end.
					mHealEffect[i].transform.SetLocalPosition(mMoveVec[i].x * mMoveLength * (1.0f - mPlayTime / PLAY_TIME), mMoveVec[i].y * mMoveLength * (1.0f - mPlayTime / PLAY_TIME), mMoveVec[i].z * mMoveLength * (1.0f - mPlayTime / PLAY_TIME));
				}
				else
				{
					// The radius grows from zero toward mMoveLength times REDUCE_EFFECT_CORR.
					mHealEffect[i].transform.SetLocalPosition(mMoveVec[i].x * mMoveLength * (mPlayTime / PLAY_TIME) * REDUCE_EFFECT_CORR, mMoveVec[i].y * mMoveLength * (mPlayTime / PLAY_TIME) * REDUCE_EFFECT_CORR, mMoveVec[i].z * mMoveLength * (mPlayTime / PLAY_TIME) * REDUCE_EFFECT_CORR);
				}
			}
			mHealEffectAnchor.AddEulerAnglesZ(-mRotSpeed * Time.unscaledDeltaTime);
		}
		for (int i = 0; i < mMoveVec.Length; i++)
		{
			// With restart set to false, each call advances the systems by the unscaled frame
			// time, independent of time scale.
			mHealEffect[i].Simulate(Time.unscaledDeltaTime, true, false);
		}
		if (!mShowEffectFlg)
		{
			mWaveEffect.Simulate(Time.unscaledDeltaTime, true, false);
		}
	}
}
