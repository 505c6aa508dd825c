// 2D Toolkit (有償の Unity プラグイン) の代役: スプライトの共通部分。
// 絵は持たず、スプライトコレクションの代わりにスプライト名の一覧 (spriteNames) を持つ。
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	// スプライトコレクションに入っているスプライト名 (spriteId の順)
	public List<string> spriteNames = new List<string>();

	[SerializeField]
	private Color _color = Color.white;
	[SerializeField]
	private int _spriteId;

	public Color color
	{
		get { return _color; }
		// Only stores the colour, where 2D Toolkit's setter also updates the sprite's mesh
		// colours.
		set { _color = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	// 名前から ID (無ければ 0)
	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		return id < 0 ? 0 : id;
	}

	// 名前でスプライトを切り替える (無ければエラーを出して変えない)
	public bool SetSprite(string name)
	{
		int id = spriteNames.IndexOf(name);
		if(id < 0) {
			Debug.LogError("SetSprite - Sprite not found in collection: " + name);
			return false;
		}
		_spriteId = id;
		return true;
	}

	// 今のスプライト名
	public string GetTextureName()
	{
		if(_spriteId < 0 || _spriteId >= spriteNames.Count)
			return string.Empty;
		return spriteNames[_spriteId];
	}
}
