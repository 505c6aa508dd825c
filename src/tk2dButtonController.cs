using UnityEngine;

/// <summary>
/// tk2d のボタンの絵の操作 (tk2dSpriteController と同じ)
/// </summary>
public class tk2dButtonController : tk2dSpriteController
{
}
