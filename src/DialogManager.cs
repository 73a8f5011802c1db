/*
 * Shows a confirm dialog through a single Dialog instance. The instance is created from the dialog
 * prefab under the shared canvas on first use, then reused on later calls.
 */
using FenvaDex.Union;
using UnityEngine;

public class DialogManager : CommonCanvasScript<DialogManager>
{
    private GameObject _dialog;


    public void ShowDialog(string title, System.Action okCallBack,System.Action cancelCallBack = null)
    {
        GetDialog().ShowDialog(title,okCallBack,cancelCallBack);
    }

    private Dialog GetDialog()
    {
        if (_dialog == null)
        {
            _dialog = Object.Instantiate(PrefabLoader.LoadDialogPrefab(), _commonCanvasTransform);
        }
        
        if (_dialog != null)
        {
            return _dialog.GetComponent<Dialog>();
        }
        return null;
    }
}
