using UnityEngine;

public partial class Scene_Challenge : StateBaseClass
{
}
