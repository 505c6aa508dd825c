// 2D Toolkit (有償の Unity プラグイン) の代役: ボタン。
// 押す操作はスタートの button コマンド (ボタンの先へ SendMessage) が代わりに行うので、ここは目印だけ。
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
}
