/*
 * Feedback dialog. It sends the entered text and email through the request queue and marks the
 * game as never to be rated again. It then shows a thank-you box and closes without waiting for
 * the server reply.
 */
using DraviBex.Localization;
using DraviBex.ServerClientUtils;
using static DraviBex.SharedLogicClient.SharedLogicCommand;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class SendFeedbackScreen : MonoBehaviour
{
    [Dependency]
    private Gui _gui;

    [Dependency]
    private LocalizationData _localization;

    [Dependency] 
    private RequestQueue _requestQueue;

    [SerializeField] private TMP_InputField _email;
    [SerializeField] private TMP_InputField _feedback;
    [SerializeField] private Button _sendButton;

    void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        // Runs after dependency injection so the send button matches any preset text before the
        // first edit.
        OnFeedbackChanged(_feedback.text);
    }

    public void NeverRate()
    {
        RateGameModule.NeverRateGame();
        Close();
    }

    public void Close()
    {
        _gui.Close(gameObject);
    }

    public void Send()
    {
        // Rating is disabled on Send just as on NeverRate.
        RateGameModule.NeverRateGame();
        _requestQueue.SendRequest("Feedback", new S.Request
        {
            SendFeedback =  new S.SendFeedback()
            {
                caption = "Feedback",
                description = _feedback.text,
                email = _email.text
            }
        }, (response, collection) => { },
        null, null);
        GenericMessageBoxDef msg = new GenericMessageBoxDef();
        msg.Caption = _localization.Get("Message");
        msg.Description = _localization.Get("ThanksForFeedback");
        msg.ButtonALabel = _localization.Get("SystemOK");
        msg.ButtonAAction = () => { };
        msg.AutoHide = true;
        GenericMessageBoxScreen.Show(msg);
        Close();
    }

    public void OnFeedbackChanged(string text)
    {
        // Needs more than three characters: "abc" keeps the button disabled, while "abcd" enables
        // it.
        _sendButton.interactable = text.Length > 3;
    }

    public void OnMailChanged(string text)
    {
    }
}
