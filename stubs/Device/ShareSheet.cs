// 代役: 端末のシェア画面 (Android の共有インテント ACTION_SEND)。渡された文章、URL、画像の大きさを表示し、最後の分を覚える。
using UnityEngine;

public static class ShareSheet
{
	public static string LastText;
	public static string LastUrl;
	public static Texture2D LastPicture;

	public static void Share(string _text, string _url, Texture2D _picture)
	{
		LastText = _text;
		LastUrl = _url;
		LastPicture = _picture;
		EngineHost.Out.WriteLine("[端末] シェア: " + _text.Replace(System.Environment.NewLine, " / ") + " " + _url
			+ " (画像 " + _picture.width + "x" + _picture.height + ")");
	}
}
