/*
 * Holds the settings for one kind of client as an asset that designers create from the Create
 * menu: an icon, a villager prefab, curves that map profit or revenue to satisfaction and
 * client-count multipliers, the thresholds and text keys for price thoughts, per-language name
 * lists and a spawn weight. Each serialized field is read back through a getter. The curve methods
 * sample the matching curve at the value passed in. GetRandomName picks the name list for the
 * selected locale and returns one line from it at random.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Client Types/Client Type Data")]
public class ClientTypeData : ScriptableObject
{
    [SerializeField] private EClientType _name = default;
    [SerializeField] private Sprite _icon = null;
    /// <summary>
    /// FormerlySerializedAs lets assets saved under the old field name load their value into this
    /// renamed field.
    /// </summary>
    [FormerlySerializedAs("_iconTooltip")]
    [SerializeField] private string _iconTooltipKey = null;
    [SerializeField] private Villager _prefab = null;

    [Header("Shops Curves")]
    [SerializeField] private AnimationCurve _gradeClientsMultiplierCurve = null;
    [SerializeField] private AnimationCurve _recipeProfitSatisfactionCurve = null;
    [SerializeField] private AnimationCurve _articleProfitSatisfactionCurve = null;
    [SerializeField] private AnimationCurve _recipeProfitClientsMultiplierCurve = null;
    [SerializeField] private AnimationCurve _articleProfitClientsMultiplierCurve = null;

    [Header("Profit Thoughts")]
    [SerializeField] private int _recipeProfitCheapMax = 5;
    [SerializeField] private int _recipeProfitExpensiveMin = 10;
    [SerializeField] private int _articleProfitCheapMax = 2;
    [SerializeField] private int _articleProfitExpensiveMin = 5;

    [FormerlySerializedAs("_expensiveThought")]
    [SerializeField] private string _expensiveThoughtKey = "I would go there more often if the price was a bit lower.";
    [FormerlySerializedAs("_fairThought")]
    [SerializeField] private string _fairThoughtKey = "I wish it was cheaper";
    [FormerlySerializedAs("_cheapThought")]
    [SerializeField] private string _cheapThoughtKey = "I like it!";

    [Header("Names")]
    [SerializeField] private TextAsset _namesFile = null;
    [SerializeField] private TextAsset _namesFileJP = null;
    [SerializeField] private TextAsset _namesFileSCN = null;

    [Header("Other")]
    [SerializeField] private float _randomNewPeopleWeight = 1.0f;



    public EClientType Name => _name;
    public Sprite Icon => _icon;
    public string IconTooltipKey => _iconTooltipKey;
    public Villager Prefab => _prefab;
    public float RandomNewPeopleWeight => _randomNewPeopleWeight;
    public int RecipeProfitCheapMax => _recipeProfitCheapMax;
    public int RecipeProfitExpensiveMin => _recipeProfitExpensiveMin;
    public int ArticleProfitCheapMax => _articleProfitCheapMax;
    public int ArticleProfitExpensiveMin => _articleProfitExpensiveMin;
    public string ExpensiveThoughtKey => _expensiveThoughtKey;
    public string FairThoughtKey => _fairThoughtKey;
    public string CheapThoughtKey => _cheapThoughtKey;

    public string GetRandomName()
    {
        TextAsset namesFile = _namesFile;

        // The checks run in order and both can assign, so if both locale flags were true the SCN
        // list would win; with neither flag set the default list stays.
        if (LocalizationManager.IsSelectedLocaleJP)
            namesFile = _namesFileJP;
        if (LocalizationManager.IsSelectedLocaleSCN)
            namesFile = _namesFileSCN;

        // Each line of the text asset becomes one name, so a trailing newline adds an empty last
        // entry that can be drawn.
        var names = namesFile.text.Split('\n');

        // The integer overload of Random.Range excludes the upper bound, so with 3 lines the index
        // is 0, 1 or 2.
        return names[UnityEngine.Random.Range(0, names.Length)];
    }

    /// <summary>
    /// Evaluate samples the curve at the given profit; values outside the first and last keys
    /// follow the curve's wrap modes.
    /// </summary>
    public float GetRecipeProfitSatisfaction(float profit) => _recipeProfitSatisfactionCurve.Evaluate(profit);
    public float GetRecipeProfitClientsMultiplier(float profit) => _recipeProfitClientsMultiplierCurve.Evaluate(profit);
    public float GetArticleProfitSatisfaction(float profit) => _articleProfitSatisfactionCurve.Evaluate(profit);
    public float GetArticleProfitClientsMultiplier(float profit) => _articleProfitClientsMultiplierCurve.Evaluate(profit);
    /// <summary>
    /// The int revenue is converted to float implicitly before the curve is sampled.
    /// </summary>
    public float GetGradeClientsMultiplier(int revenue) => _gradeClientsMultiplierCurve.Evaluate(revenue);
}
