/*
 * Holds the in-game tutorial lessons as two parallel static tables, one English and one Russian,
 * and returns the lesson for a given level index. On each call GetTutorial asks Localization which
 * language is active, then indexes the matching table and returns null past its end.
 */
using Boo.Lang.Runtime;

[System.Serializable]
public class TUTORIAL : object
{
    /// <summary>
    /// No instance is needed, since both tables and the lookup are static.
    /// </summary>
    public TUTORIAL(){}

    #region Fields
    /// <summary>
    /// Seven lessons; each TutorialItem gets a title, a body with line breaks placed by hand using
    /// '\n', and a third string equal to the Russian entry's at the same position. Adding or
    /// reordering a lesson here needs the same change in russianList, because one index selects
    /// from either table.
    /// </summary>
    private static TutorialItem[] englishList = new TutorialItem[] { new TutorialItem("Lesson 1", " When you click on a certain beam camera" + '\n' + "will focus on that beam. Then camera will" + '\n' + "move with regard to that selected beam." + '\n' + '\n' + " Wooden beams are the lightest and the least" + '\n' + "durable ones they can be easily destroyed by" + '\n' + "a bomb of any type." + '\n' + '\n' + "  It is better to use the least powerful bombs" + '\n' + "for destruction of wooden beams. They don’t" + '\n' + "have much destructive force but are able to" + '\n' + "transfer significant momentum to the beams.", "tut1"), new TutorialItem("Lesson 2", " To successfully complete the level make sure" + '\n' + "that debris from construction don't pile up to" + '\n' + "go over indicated height limit, this limit is" + '\n' + "shown as green net." + '\n' + '\n' + " The level may also have special zones marked" + '\n' + "green or red." + '\n' + '\n' + " Try to arrange your explosions in such a way " + '\n' + "so that at least one piece of debris falls into" + '\n' + "each green zone but none falls into the red" + '\n' + "zones.", "tut2"), new TutorialItem("Lesson 3", '\n' + " Metal beams are much more durable than" + '\n' + "wooden ones. Even enhanced bombs are not" + '\n' + "capable of breaking them apart they will" + '\n' + "only bind such beams.", "tut3"), new TutorialItem("Lesson 4", " Concrete beams are much more durable and" + '\n' + "heavier than wooden beams although they" + '\n' + "are not as durable as steal beams." + '\n' + '\n' + " If you make a directed explosion, powerful" + '\n' + "bombs can break beams of nearly any type" + '\n' + "but in this case scattering of debris will be" + '\n' + "limited.", "tut4"), new TutorialItem("Lesson 5", '\n' + " Carbon beams are so durable that no type of" + '\n' + "bombs is capable of breaking them, so you" + '\n' + "can not place bombs on carbon beams." + '\n' + '\n' + " Vacuum bombs can break wooden, concrete" + '\n' + "and metal beams. And unlike other types of" + '\n' + "bombs, vacuum bombs will draw debris to" + '\n' + "the center of explosion.", "tut5"), new TutorialItem("Lesson 6", '\n' + " You can get three stars for excellent level" + '\n' + "completion." + '\n' + '\n' + "The stars are awarded when you reach the" + '\n' + "golden level, and when debris fall into golden " + '\n' + "zones.", "tut6"), new TutorialItem("Lesson 7", " When you demolition certain constructions" + '\n' + "the order of bomb explosions is essential, the" + '\n' + "order can be set using relay switch." + '\n' + '\n' + " Permanent pipes will not be affected by the" + '\n' + "bomb explosions and will not be taking into" + '\n' + "account when determining height.", "tut7") };
	/// <summary>
	/// Russian counterparts in the same order with the same third strings; the line breaks differ
	/// from the English text because each body was wrapped on its own.
	/// </summary>
	private static TutorialItem[] russianList = new TutorialItem[] { new TutorialItem("Урок 1", "  При нажатии на одну из балок камера" + '\n' + "центруется на ней. После этого камера" + '\n' + "перемещается относительно выбранной" + '\n' + "балки." + '\n' + '\n' + "  Деревянные балки являются самыми" + '\n' + "легкими и непрочными, и легко" + '\n' + "разрушаются любыми типами бомб." + '\n' + '\n' + "  Лучше всего для взрыва деревянных" + '\n' + "балок использовать слабые бомбы. Они" + '\n' + "не обладают большой пробивной силой," + '\n' + "но придают балкам большой  импульс.", "tut1"), new TutorialItem("Урок 2", " Для того, чтобы успешно завершить " + '\n' + "уровень вам необходимо, чтобы обломки " + '\n' + "конструкции небыли выше определенной " + '\n' + "высоты – она показывается в виде " + '\n' + "зеленой сетки." + '\n' + '\n' + " Так же на уровне могут находиться зоны" + '\n' + "отмеченные зеленым или красным " + '\n' + "цветом. Необходимо, чтоб хотя бы один" + '\n' + "из обломков после взрыва попал во все" + '\n' + "зеленые зоны, и, напротив, ни один из" + '\n' + "обломков не попал в красные.", "tut2"), new TutorialItem("Урок 3", '\n' + " Металлические балки гораздо прочнее" + '\n' + "деревянных.  Даже усиленные бомбы не" + '\n' + "могут их перебить, а только могут их" + '\n' + "погнуть.", "tut3"), new TutorialItem("Урок 4", " Бетонные балки гораздо прочнее и" + '\n' + "тяжелее деревянных, хотя и не настолько" + '\n' + "прочны, как стальные." + '\n' + '\n' + "Мощные бомбы способны направленным" + '\n' + "взрывом перебить почти все виды балок," + '\n' + "но за это приходится платить малым" + '\n' + "разлетом обломков.", "tut4"), new TutorialItem("Урок 5", '\n' + " Карбоновые балки настолько прочны, что" + '\n' + "не могут быть разбиты ни одним из типов" + '\n' + "бомб, поэтому Вы не можете устанавливать" + '\n' + "на них бомбы." + '\n' + '\n' + "Вакуумные бомбы могут перебить дере-" + '\n' + "вянные, бетонные и железные балки." + '\n' + "Также, в отличие от других типов бомб," + '\n' + "они стягивают обломки к эпицентру" + '\n' + "взрыва.", "tut5"), new TutorialItem("Урок 6", '\n' + " За отличное прохождение уровня Вы" + '\n' + "можете получить 3 звезды." + '\n' + '\n' + " Звезды даются Вам за достижение" + '\n' + "золотого уровня и за попадание обломков" + '\n' + "в золотые зоны.", "tut6"), new TutorialItem("Урок 7", '\n' + " При взрыве некоторых конструкций очень" + '\n' + "важен порядок взрыва бомб, он задается" + '\n' + "с помощью реле." + '\n' + '\n' + "Капитальные тумбы не страдают от" + '\n' + "взрывов бомб и не учитываются при" + '\n' + "определении высот.", "tut7") };
    #endregion

    #region Methods
    /// <summary>
    /// levelNumber is a zero-based index into the chosen table, so 0 gives Lesson 1 and 6 gives
    /// Lesson 7.
    /// </summary>
    public static TutorialItem GetTutorial(int levelNumber)
    {
        TutorialItem[] lessons = null;

        // The language is checked on every call, so a language change takes effect on the next
        // lookup without rebuilding anything.
        if (Localization.IsRussian())
            lessons = russianList;
        else
            lessons = englishList;

        // levelNumber must be zero or more, because only the upper end is tested: 7 or above
        // returns null, which callers must handle, while a negative value makes the array access
        // throw.
        return (levelNumber < lessons.Length)?lessons[levelNumber]:null;
    }
    #endregion
}
