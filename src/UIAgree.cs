/*
 * Shows the policy and privacy texts loaded from Resources, with one toggle button for each whose
 * sprite switches between OnSprite and OffSprite. When both toggles are on, agreement is stored in
 * PlayerPrefs as "Agree" = 1, the HideObjects are hidden and the Login scene loads one frame
 * later. The close button sends an analytics exit event and quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAgree : MonoBehaviour
{
    public Text Policy;
    public Text Privacy;
    public Button PolicyButton;
    public Button PrivacyButton;
    public Button CloseButton;

    public Sprite OnSprite;
    public Sprite OffSprite;

    public GameObject[] HideObjects;

    /// <summary>
    /// Both flags start false, and each click on a button flips its own flag.
    /// </summary>
    private bool _policy;
    private bool _privacy;

    private void Awake()
    {
        Policy.text = Resources.Load<TextAsset>("Text/policies").text;
        Privacy.text = Resources.Load<TextAsset>("Text/privacy").text;
        PolicyButton.onClick.AddListener(OnClickAgreePolicy);
        PrivacyButton.onClick.AddListener(OnClickAgreePrivacy);
        CloseButton.onClick.AddListener(OnClickClose);
    }

    private void OnClickAgreePolicy()
    {
        _policy = !_policy;
        if (_policy)
        {
            PolicyButton.image.sprite = OnSprite;
        }
        else
        {
            PolicyButton.image.sprite = OffSprite;
        }

        CheckAgree();
    }

    private void OnClickAgreePrivacy()
    {
        _privacy = !_privacy;
        if (_privacy)
        {
            PrivacyButton.image.sprite = OnSprite;
        }
        else
        {
            PrivacyButton.image.sprite = OffSprite;
        }

        CheckAgree();
    }

    private void OnClickClose()
    {
        GameAnalytics.Instance.SendEvent(GameAnalytics.Name.Agree, GameAnalytics.Parameter.Agree_Exit, string.Empty);
        Application.Quit();
    }

    /// <summary>
    /// Nothing happens until both flags are true, so turning a toggle off never undoes a stored
    /// agreement.
    /// </summary>
    private void CheckAgree()
    {
        if (_policy && _privacy)
        {
            PlayerPrefs.SetInt("Agree", 1);
            for (int i = 0; i < HideObjects.Length; i++)
            {
                HideObjects[i].SetActive(false);
            }
            StartCoroutine(NextScene());
        }
    }

    private IEnumerator NextScene()
    {
        // Waits one frame, so the Login scene loads on the frame after the objects were hidden.
        yield return null;
        SceneController.Instance.LoadScene(SceneController.Scene.Login);
    }
}
