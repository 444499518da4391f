using UnityEngine;

/// <summary>
/// 界面上显示的模型
/// </summary>
public class SceneObject
{
    public GameObject gameObject;
}
