// 代役: 端末のランタイムパーミッション API (Android の ContextCompat.checkSelfPermission /
// ActivityCompat.shouldShowRequestPermissionRationale / requestPermissions、アプリ設定画面) を呼ぶヘルパー。
// 端末の状態は Mode で決める: GRANT 許可済み、ASK 未許可 (確認ダイアログを出せる)、NEVER 今後表示しないで拒否。
// 確認ダイアログと設定画面は出たことを表示するだけ。答えは Mode を変えてからアプリに戻して (OnApplicationPause(false)) 伝える。
using System.Collections.Generic;
using UnityEngine;

public static class RuntimePermissionHelper
{
	public enum MODE { GRANT, ASK, NEVER }

	public static MODE Mode = MODE.GRANT;

	// 確認ダイアログで求められたパーミッション
	public static readonly List<string> Requested = new List<string>();

	public static bool HasPermission(string _permission)
	{
		return Mode == MODE.GRANT;
	}

	// 拒否されたが、まだ確認ダイアログを出せる
	public static bool ShouldShowRequestPermissionRationale(string _permission)
	{
		return Mode == MODE.ASK;
	}

	public static void RequestPermission(string[] _permissions)
	{
		Requested.AddRange(_permissions);
		EngineHost.Out.WriteLine("[端末] パーミッション確認ダイアログ: " + string.Join(", ", _permissions));
	}

	public static void OpenAppSettings()
	{
		EngineHost.Out.WriteLine("[端末] アプリの設定画面を開く");
	}
}
