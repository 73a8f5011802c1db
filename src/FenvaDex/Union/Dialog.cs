/*
 * The confirm dialog on the dialog prefab: ShowDialog sets the title and shows the dialog; the OK and
 * cancel buttons hide it and then run their callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FenvaDex.Union
{
    public class Dialog : MonoBehaviour
    {
        [Header("标题")]
        [SerializeField]
        private Text _titleText;

        [Header("确定按钮")]
        [SerializeField]
        private Button _okButton;

        [Header("取消按钮")]
        [SerializeField]
        private Button _cancelButton;

        public void ShowDialog(string title, Action okCallBack, Action cancelCallBack)
        {
            _titleText.text = title;
            _okButton.onClick.RemoveAllListeners();
            _okButton.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
                okCallBack?.Invoke();
            });
            _cancelButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
                cancelCallBack?.Invoke();
            });
            gameObject.SetActive(true);
        }
    }
}
