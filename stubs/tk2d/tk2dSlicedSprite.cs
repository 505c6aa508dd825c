// 2D Toolkit (有償の Unity プラグイン) の代役: 9 分割スプライト。大きさ (dimensions) を持つ。
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField]
	private Vector2 _dimensions = new Vector2(50.0f, 50.0f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}
