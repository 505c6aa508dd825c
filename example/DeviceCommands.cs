// 端末の設定のコマンド: "permission grant|ask|never" (スクリーンショットの保存の許可: 許可済み / 未許可で確認する / 今後表示しないで拒否)。
// 確認ダイアログの答えは、この設定を変えてから "resume" (アプリに戻る) で伝える。
using System;

public static class DeviceCommands
{
	public static void Register()
	{
		Program.Commands["permission"] = _w => {
			RuntimePermissionHelper.Mode = (RuntimePermissionHelper.MODE)Enum.Parse(typeof(RuntimePermissionHelper.MODE), _w[1], true);
		};
	}
}
