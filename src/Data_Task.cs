/// <summary>
/// Holds eight integer-array fields, Task_0 through Task_7, with no behaviour.
/// </summary>
public class Data_Task
{
    public int[] Task_0;
    public int[] Task_1;
    public int[] Task_2;
    public int[] Task_3;
    public int[] Task_4;
    public int[] Task_5;
    public int[] Task_6;
    public int[] Task_7;
}
