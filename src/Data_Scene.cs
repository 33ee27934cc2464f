/// <summary>
/// 场景刷怪数据
/// </summary>
public class Data_Scene
{
    /// <summary>
    /// Thirty-eight separate position slots, Pos_0 through Pos_37, held as named fields rather than
    /// an array, so code that walks them has to name each one.
    /// </summary>
    public CreatePosInfo Pos_0;
    public CreatePosInfo Pos_1;
    public CreatePosInfo Pos_2;
    public CreatePosInfo Pos_3;
    public CreatePosInfo Pos_4;
    public CreatePosInfo Pos_5;
    public CreatePosInfo Pos_6;
    public CreatePosInfo Pos_7;
    public CreatePosInfo Pos_8;
    public CreatePosInfo Pos_9;
    public CreatePosInfo Pos_10;
    public CreatePosInfo Pos_11;
    public CreatePosInfo Pos_12;
    public CreatePosInfo Pos_13;
    public CreatePosInfo Pos_14;
    public CreatePosInfo Pos_15;
    public CreatePosInfo Pos_16;
    public CreatePosInfo Pos_17;
    public CreatePosInfo Pos_18;
    public CreatePosInfo Pos_19;
    public CreatePosInfo Pos_20;
    public CreatePosInfo Pos_21;
    public CreatePosInfo Pos_22;
    public CreatePosInfo Pos_23;
    public CreatePosInfo Pos_24;
    public CreatePosInfo Pos_25;
    public CreatePosInfo Pos_26;
    public CreatePosInfo Pos_27;
    public CreatePosInfo Pos_28;
    public CreatePosInfo Pos_29;
    public CreatePosInfo Pos_30;
    public CreatePosInfo Pos_31;
    public CreatePosInfo Pos_32;
    public CreatePosInfo Pos_33;
    public CreatePosInfo Pos_34;
    public CreatePosInfo Pos_35;
    public CreatePosInfo Pos_36;
    /// <summary>
    /// Pos_37 is the last slot. Adding a slot means adding another field here.
    /// </summary>
    public CreatePosInfo Pos_37;
}
