namespace dorveno
{
    public enum EParamType
    {
        HP,
        MOVE_SPEED,
        DAMAGE,
        DAMAGE_MULT,
        ATTACK_COOLDOWN
    }

    /// <summary>
    /// Side of a sceneobject. PLAYER, HERO and FRIEND name the player's side, the default.
    /// </summary>
    public enum SO_TYPE
    {
        PLAYER = 0,
        HERO = PLAYER,
        FRIEND = PLAYER,
        AI,
        BONUS,
        ENV
    }

    /// <summary>
    /// Which value of a param a modifier changes. VALUE is the current value.
    /// </summary>
    public enum EValueType
    {
        CURRENT = 0,
        VALUE = CURRENT,
        MAX,
        REVIVE
    }

    public enum EApplyType
    {
        ADD,
        SET,
        MULT
    }

    public enum EPropertyOp
    {
        SET
    }

    public enum EDamageAnimMode
    {
        FRAMES
    }
}
