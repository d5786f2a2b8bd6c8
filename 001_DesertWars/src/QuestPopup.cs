/*
 * Short popup that announces quest progress. Show reads a copy of the quest's state, writes the
 * message and the count, colors the count and the frames by completion, and fades the canvas group
 * in. A coroutine then waits two seconds, fades the popup out and closes it through the Gui. Both
 * fades use the single _seq field, and TryKill stops any running sequence before a new one is
 * built.
 */
using System.Collections;
using DG.Tweening;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DesertWars;

public class QuestPopup : MonoBehaviour
{
    [Dependency]
    private LocalizationData _localizationData;

    [Dependency]
    private Gui _gui;

    [Dependency]
    private DesertWarsQuestsModule _questModule;

    [SerializeField]
    private GameObject _messageBox;

    [SerializeField]
    private TextMeshProUGUI _message;
    
    [SerializeField]
    private TextMeshProUGUI _count;
    
    [SerializeField]
    private Image[] _frames;
    
    [SerializeField]
    private CanvasGroup _canvasGroup;
    
    [SerializeField] 
    private Color _completeColor;

    [SerializeField] 
    private Color _inProgressColor;

    private DG.Tweening.Sequence _seq;
    private float _time = 0.5f;

    void Awake()
    {
        UnityDI.ContainerHolder.Container.BuildUp(this);
        // Starts invisible; Show fades it in.
        _canvasGroup.alpha = 0;
    }

    public void Show(QuestDef def)
    {
        var quest = _questModule.GetQuestStateCopy(def.Id);
        // If there is no state for the quest, the popup is closed at once, with no animation.
        if (quest == null)
        {
            Debug.LogError("quest state is null " + def.Id);
            _gui.Close(gameObject);
            return;
        }

        TryKill();
        _seq = DG.Tweening.DOTween.Sequence();

        _canvasGroup.alpha = 0;
        
        StringCache.builder.Length = 0;

        // The "QuestCompleted" prefix is added only when the completed count reaches Amount;
        // otherwise the message starts with the quoted name.
        if (quest.Completed >= def.Amount)
        {
            StringCache.builder.Append(_localizationData.Get("QuestCompleted"));
        }

        StringCache.builder.Append(" \"<color=#00F46DFF>");
        
        // The quest name is appended straight into the shared builder, between the green color
        // tags.
        QuestScreen.GetLocalizedQuestName(def, quest, _localizationData, StringCache.builder);
        
        StringCache.builder.Append("</color>\"");
        
        _message.SetText(StringCache.builder);
        
        StringCache.builder.Length = 0;
        // Example: 3 of 5 shows "3/5" in the in-progress color; 5 of 5 uses the complete color.
        _count.SetText(StringCache.builder.ConcatFormat("{0}/{1}", quest.Completed, def.Amount));
        _count.color = quest.Completed < def.Amount ? _inProgressColor : _completeColor;
        
        for (var i = 0; i < _frames.Length; i++)
        {
            _frames[i].color = quest.Completed < def.Amount ? _inProgressColor : _completeColor;
        }

        _seq.Append(DOTween.To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 1f, _time));

        _seq.Play();
        // The two-second wait starts together with the 0.5 s fade-in, so the popup stays fully
        // visible for about 1.5 s.
        StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(2f);
        
        TryKill();
        _seq = DG.Tweening.DOTween.Sequence();

        _seq.Append(DG.Tweening.DOTween
            .To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 0f, _time)
            .OnComplete(() =>
            {
                _gui.Close(gameObject);
            }));
            
        _seq.Play();
    }

    private void TryKill()
    {
        if (_seq != null)
        {
            // Kill(false) stops the tween without completing it, so alpha stays where it is and a
            // pending OnComplete close does not run.
            _seq.Kill(false);
        }
    }
}
