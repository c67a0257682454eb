/*
 * Holds game-wide static state and constants: two shared GameObject slots, preference key strings
 * per difficulty, difficulty labels, resource names, tags, object names and two four-entry color
 * palettes. RandomColor32 picks uniformly from the first palette, and ScoreUp finds the scene's
 * GameObjective and adds one point.
 */
using UnityEngine;

public class GlobalVariables : MonoBehaviour
{
    /// <summary>
    /// Static, so one value is shared by every caller; it stays null until some code assigns it.
    /// </summary>
    public static GameObject GAMEOBJECT_BALL;
    public static GameObject GAMEOBJECT_DIRECTION;

    public static readonly string PREFERENCE_KEY_BESTSCORE = "best";
    public static readonly string PREFERENCE_KEY_BESTHARD = "hard";
    public static readonly string PREFERENCE_KEY_BESTEXPERT = "expert";
    public static readonly string PREFERENCE_KEY_BESTIMPOSSIBLE = "impossible";

    public static readonly string DIFFICULT_NORMAL = "Normal";
    public static readonly string DIFFICULT_HARD = "Hard";
    public static readonly string DIFFICULT_EXPERT = "Expert";
    public static readonly string DIFFICULT_IMPOSSIBLE = "Impossible";

    public static readonly string STRING_BESTSCORE = "best score: ";

    public static readonly string RESOURCE_WALLS = "walls";
    public static readonly string RESOURCE_BALL = "ball";
    public static readonly string RESOURCE_SPRITEBALL = "spriteball";
    public static readonly string RESOURCE_PARTICLE_SCORE = "particleScore";
    public static readonly string RESOURCE_SPRITE_BOMB = "spritebomb";
    public static readonly string RESOURCE_PARTICLE_SCOREUP = "scoreup";

    public static readonly string TAG_PLAYER = "Player";
    public static readonly string TAG_DIRECTION = "Direction";
    public static readonly string TAG_BALL = "Ball";
    public static readonly string TAG_COLOR = "Color";
    public static readonly string TAG_BOMB = "Bomb";
    
    public static readonly string NAME_TEXT_SCORE = "Score";
    public static readonly string NAME_DIALOG_GAMEOVER = "GameOver";
    public static readonly string NAME_MUI = "MUI";

    /// <summary>
    /// RandomColor32 draws only from this palette, so each entry has a 1 in 4 chance of being
    /// picked.
    /// </summary>
    public static readonly Color32[] ARRAY_COLOR32_COLORS = {
        new Color32(255, 0, 0, 255),        //red
        new Color32(0, 25, 255, 255),       //blue
        new Color32(16, 255, 0, 255),       //green
        new Color32(255, 255, 255, 255)     //white
    };

    public static readonly Color32[] ARRAY_COLOR32_COLORS2 = {
        new Color32(255, 0, 170, 255),      //magenta
        new Color32(255, 255, 0, 255),      //yellow
        new Color32(255, 255, 255, 255),    //white
        new Color32(0, 255, 225, 255)       //cyan
    };

    public static Color32 RandomColor32()
    {
        // The integer overload of Random.Range excludes its upper bound, so with Length 4 the
        // result is 0 to 3 and always a valid index.
        int randomValue = Random.Range(0, ARRAY_COLOR32_COLORS.Length);
        return ARRAY_COLOR32_COLORS[randomValue];
    }

    public static void ScoreUp()
    {

        // FindObjectOfType searches the loaded scene on every call; if no GameObjective is present
        // it returns null and this call throws.
        FindObjectOfType<GameObjective>().ScoreUp(1);
    }
}
