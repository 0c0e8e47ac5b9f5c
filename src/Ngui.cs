/*
 * Builds the single Ui data context on the first Awake, binds it to the view and selects English
 * localization.
 */
using EZData;
using UnityEngine;

public class Ngui : MonoBehaviour
{
    public NguiRootContext View;

    public static Ui inst;

    public static GameObject root;

    private void Awake()
    {
        if (inst == null)
        {

            root = View.gameObject;

            inst = new Ui();
            View.SetContext(inst);
			Localization.language = "English";
        }
    }
}
