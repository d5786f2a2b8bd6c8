/*
 * Drives a unit's world-space health bar UI: fill amounts for health and barrier, ally/enemy tint,
 * score, a distance label refreshed once a second, and floating damage numbers. Damage texts come
 * from a static pool shared by every bar and parented under the HUD's damageNumbers transform.
 * ShowHit takes a disabled text from the pool and starts DropNumber, which animates it and
 * disables it again at the end so it can be reused. OnDisable returns any texts still in flight to
 * the pool. The owner setter must run before ShowHit or Update, because both read _owner.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using DraviBex.UI;
using DG.Tweening;

namespace DesertWars 
{
    public class HealthBar : MonoBehaviour 
    {
        [Dependency]
        private NamesHolderRegistry _namesHolderRegistry;

        [SerializeField]
        private Color _enemyColor = Color.red;
        [SerializeField]
        private Color _allyColor = Color.green;
        [SerializeField]
        private TextMeshProUGUI _floatingCombatTextPrefab;
        [SerializeField]
        private GameObject _scoreCounter;
        [SerializeField]
        private TextMeshProUGUI _scores;
        [SerializeField]
        private Image _health;
        [SerializeField]
        private Image _barrier;
        [SerializeField]
        private TextMeshProUGUI _distanceLabel;
        [SerializeField]
        private HorizontalLayoutGroup _barsLayout;
        [SerializeField]
        private GameObject[] _bars;
        [SerializeField]
        private TextMeshProUGUI _targetName;
        [SerializeField]
        private AnimationCurve _highDamageCurve;
        [SerializeField]
        private Transform _highDamageParent;
        [SerializeField]
        private Transform _lowDamageParent;

        public CanvasGroup DisconnectCanvasGroup;
        public CanvasGroup ContentCanvasGroup;
        public string ownerName;

        /// <summary>
        /// Reused for the distance and score strings so they can be rebuilt without allocating;
        /// capacity and maximum capacity are both 128 characters.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder(128, 128);

        private float _tweenSpeed = 0.3f;
        /// <summary>
        /// Static, so one pool serves all HealthBar instances and outlives any single bar.
        /// </summary>
        private static List<TextMeshProUGUI> numbersPool = new List<TextMeshProUGUI>();
        private List<TextMeshProUGUI> activeNumbers = new List<TextMeshProUGUI>();

        private CarScript _owner;
        private AlignToWorldObject _allign;
        /// <summary>
        /// Starts at -1 so the first Score set, even to 0, is not skipped as unchanged.
        /// </summary>
        private int _scoresAmount = -1;
        private WaitForSeconds waitForSecond = new WaitForSeconds(1);
        private Sequence _sequence;
        /// <summary>
        /// Each bar segment stands for 50 hitpoints.
        /// </summary>
        private int healthPerBar = 50;
        private Transform storage;
            
        private void Awake()
        {
            _namesHolderRegistry = ContainerHolder.Container.Resolve<NamesHolderRegistry>();

            _allign = GetComponent<AlignToWorldObject>();
            _distanceLabel.SetText(ownerName);
            _targetName.SetText(string.Empty);
            _scores.SetText(string.Empty);

            storage = ContainerHolder.Container.Resolve<HUD>().damageNumbers;
            _floatingCombatTextPrefab.enabled = false;
            // With an empty pool, the first bar adds four clones and then its own prefab, giving 5
            // entries. Each later bar adds only its prefab until the pool reaches 8. The prefab is
            // moved under storage, so it leaves this bar's hierarchy.
            if(numbersPool.Count < 4)
            {
                for (int i = 0; i < 4; i++)
                {
                    TextMeshProUGUI visComp = Instantiate(_floatingCombatTextPrefab, storage, false);
                    numbersPool.Add(visComp);
                    visComp.enabled = false;        
                }
            }
            if(numbersPool.Count < 8)
            {
                numbersPool.Add(_floatingCombatTextPrefab);
                _floatingCombatTextPrefab.transform.SetParent(storage);
                _floatingCombatTextPrefab.enabled = false;   
            }
            
        }

        private void OnEnable()
        {
            StartCoroutine(EverySecondUpdate());
        }

        private IEnumerator EverySecondUpdate()
        {
            while (true)
            {
                if(_allign != null && _allign.Target && CarScript.Player)
                {
                    _stringBuilder.Length = 0;
                    // The distance is truncated and then rounded down to tens, so 137.8 becomes
                    // 137 and then 130, shown as "130m".
                    int view = (int)(_allign.Target.position - CarScript.Player.transform.position).magnitude;
                    view = view/10*10;
                    _stringBuilder.ConcatFormat("{0}m", view);
                    _distanceLabel.SetText(_stringBuilder);
                }
                yield return waitForSecond;
            }
        }

        public CarScript owner
        {
            set
            {
                // The owner is stored before the team deathmatch return, so ShowHit and Update
                // still have a car in that mode.
                _owner = value;
                // In team deathmatch the unit name is never set, so the target label stays empty.
                if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
                    return;

                // The registry is resolved again here in case this setter runs before Awake.
                if (_namesHolderRegistry == null)
                {
                    _namesHolderRegistry = ContainerHolder.Container.Resolve<NamesHolderRegistry>();
                }

                _targetName.SetText(_namesHolderRegistry.GetUnitName(_owner.UnitId));
            }
        }

        public int Score
        {
            set
            {
                if (value == _scoresAmount)
                    return;

                // Zero and negative scores clear the label instead of showing a count.
                if (value > 0)
                {
                    _stringBuilder.Length = 0;
                    _stringBuilder.ConcatFormat("<sprite name=cubes>{0}", value);
                    _scores.SetText(_stringBuilder);
                    _scoresAmount = value;
                }
                else
                {
                    _scores.SetText(string.Empty);
                    _scoresAmount = value;
                }
            }
        }

        public float Health
        {
            set
            {
                if (_health == null)
                {
                    return;
                }

                // Expects a 0..1 fraction; for example, 1.3 fills the bar fully.
                _health.fillAmount = Mathf.Clamp01(value);
            }
        }

        public float Barrier
        {
            set
            {
                if (_barrier == null)
                {
                    return;
                }

                _barrier.fillAmount = Mathf.Clamp01(value);
            }
        }

        public bool IsAlly
        {
            set
            {
                if (_health == null)
                {
                    return;
                }

                _health.color = value ? _allyColor : _enemyColor;
            }
        }

        public void SetMaxHealth(int health)
        {
            // For health 120: remain is 20 and barNum is 3. The ratio is 1 - 20/50 = 0.6, so a
            // 300-wide layout gets a spacing of 300/3*0.6 = 60, which squeezes the bars so the
            // partial third one looks shorter. Health 100 gives 2 bars with no spacing, and 0
            // hides every bar.
            var remain = health % healthPerBar;
            var barNum = 0;
            
            if (remain == 0)
            {
                barNum = health / healthPerBar;
                _barsLayout.spacing = 0;
            }
            else
            {
                barNum = health / healthPerBar + 1;
                var size = (_barsLayout.transform as RectTransform).rect;
                float ratio = 1 - remain * 1f / healthPerBar;
                _barsLayout.spacing = size.width / barNum * ratio;
            }

            for (int i = 0; i < _bars.Length; i++)
            {
                _bars[i].SetActive(i < barNum);
            }
        }

        public void ShowHit(int damage)
        {
            if(!gameObject.activeInHierarchy)
            {
                return;
            }
            TextMeshProUGUI target = null;

            // Takes the first disabled text. If none is free, a new clone is added to the shared
            // pool, so the pool grows with how many numbers are visible at the same time.
            for (int i = 0; i < numbersPool.Count; i++)
            {
                TextMeshProUGUI visComp = numbersPool[i];
                if (!visComp.enabled)
                {
                    target = visComp;
                    break;
                }
            }

            if (target == null)
            {
                target = Instantiate(_floatingCombatTextPrefab, storage, false);
                numbersPool.Add(target);
            }

            target.enabled = true;
            /*injury score can be from 0 to 5*/
            float injury = 5.0f * damage / _owner.damageable.maxHitpoints;
            // UI children are drawn in sibling order, so strong hits (injury above 0.65) go to
            // index 0 and the others go to index 1.
            if (injury > 0.65f)
            {
                target.transform.SetAsFirstSibling();
            }
            else
            {
                target.transform.SetSiblingIndex(1);
            }
            target.transform.localPosition = Vector3.zero;
            target.transform.position = transform.position;
            // Reset because DropNumber may have left a high-damage text enlarged.
            target.transform.localScale = Vector3.one;
            // Lerp clamps its factor to 0..1, so the hue moves from yellowish (0.13) toward red
            // (0.02) and stays at 0.02 once injury reaches 1. Alpha is restored because the fade
            // and MoveNumbersToPool leave pooled texts transparent.
            Color color = Color.HSVToRGB(Mathf.Lerp(0.13f, 0.02f, injury), 0.9f, 1);
            color.a = 1;
            target.color = color;
            target.SetText(StringCache.ToStringFast(damage));
            StartCoroutine(DropNumber(target, injury));
        }

        IEnumerator DropNumber(TextMeshProUGUI text, float severity)
        {
            activeNumbers.Add(text);
            // These are integer Range calls, so the upper bound is excluded: vx is -100..99 and vy
            // is 150..249.
            float vx = UnityEngine.Random.Range(-100, 100);
            float vy = UnityEngine.Random.Range(150, 250);
            if (severity > 0.65f)
            {
                // For severity 0.75 the upward speed is multiplied by 1.375.
                vy *= 1 + severity / 2;
            }
            Vector3 velocity = new Vector3(vx, vy, 0);
            Vector3 offset = Vector3.zero;
            float timeLeft = 1.5f;
            while (timeLeft > 0)
            {
                offset += velocity * Time.deltaTime;
                // The offset is added to this bar's localPosition, because the text sits under
                // storage rather than under the bar.
                text.transform.localPosition = transform.localPosition + offset;
                if (severity > 0.65f)
                {
                    // The curve is sampled on elapsed time normalised from 0 at the start to 1 at
                    // the end of the 1.5 seconds.
                    float val = _highDamageCurve.Evaluate(1 - timeLeft / 1.5f);
                    text.transform.localScale = (1 + val) * Vector3.one;
                }
                // Constant gravity of 400 units per second squared pulls the number back down
                // after its initial rise.
                velocity.y -= 400 * Time.deltaTime;
                Color color = text.color;
                if (timeLeft < 0.5f)
                {
                    // In the last 0.5 seconds alpha drops by 2 per second, so a fully opaque text
                    // reaches 0 just as the loop ends.
                    color.a = Mathf.MoveTowards(color.a, 0, Time.deltaTime/0.5f);
                    text.color = color;
                }
                timeLeft -= Time.deltaTime;
                yield return null;
            }
            activeNumbers.Remove(text);
            // Disabling the text is what marks it free for ShowHit's pool search.
            text.enabled = false;
        }

        

        private float DurationToValue(float target)
        {
            var canvas = _floatingCombatTextPrefab.GetComponent<CanvasGroup>();

            // The duration is proportional to how far alpha must move: from alpha 1 to target 0 it
            // is 0.3 seconds. This requires a CanvasGroup on the prefab.
            return Mathf.Abs(canvas.alpha - target) * _tweenSpeed;
        }
        private void OnDisable()
        {
            MoveNumbersToPool();
        }

        /// <summary>
        /// Hides the texts this bar still had in flight and forgets them, so their disabled state
        /// lets ShowHit take them again.
        /// </summary>
        public void MoveNumbersToPool()
        {
            foreach (var visComp in activeNumbers)
            {
                visComp.alpha = 0;
                visComp.enabled = false;
            }
            activeNumbers.Clear();
        }

        private void Update()
        {
            if(CarScript.Player == null)
            {
                return;
            }
            // The target name is shown only while this bar's car is the player's selected target.
            _targetName.alpha = _owner == CarScript.Player.TargetSelector.targetCar ? 1: 0;
        }

        /// <summary>
        /// Empties the shared pool, so the next Awake starts again from zero and creates four fresh
        /// clones.
        /// </summary>
        public static void CleanUpPool()
        {
            numbersPool.Clear();
        }
    }
}
