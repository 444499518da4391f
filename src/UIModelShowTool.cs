/*
 * Gets a model from GameObjectManager by the skin's model field and sets its local position, Euler
 * rotation and uniform scale under the parent, optionally cross-fading it to standby; ClearUIModel
 * hands it back to GameObjectManager and skips null.
 */
using UnityEngine;

/// <summary>
/// 在界面上显示皮肤模型
/// </summary>
public class UIModelShowTool
{
    public static SceneObject SetUIModel(SingleData skin, GameObject parent, float rot_x, float rot_y, float rot_z, float scale, bool play_standby, float pos_x, float pos_y, float pos_z, float fade_time)
    {
        SceneObject model = new SceneObject();
        model.gameObject = GameObjectManager.CreateGameObjectByPool(skin.GetString("model"), parent);
        model.gameObject.transform.localPosition = new Vector3(pos_x, pos_y, pos_z);
        model.gameObject.transform.localEulerAngles = new Vector3(rot_x, rot_y, rot_z);
        model.gameObject.transform.localScale = new Vector3(scale, scale, scale);
        if (play_standby)
        {
            // Needs an Animator on the model's root; fade_time reaches CrossFade as a normalized
            // transition length.
            model.gameObject.GetComponent<Animator>().CrossFade(animator_name.standby.ToString(), fade_time);
        }
        return model;
    }

    public static void ClearUIModel(SceneObject model)
    {
        if (model != null)
        {
            GameObjectManager.DestroyGameObjectByPool(model.gameObject);
        }
    }
}
