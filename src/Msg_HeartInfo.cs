/// <summary>
/// Heart count with full, remaining-charge and infinity flags for display.
/// </summary>
public class Msg_HeartInfo
{
    public int HeartCount;
    public bool Full;           // 하트 다참?
    public int LeftChargeCount; // 남은 충전횟수
    public bool InfinityMode;
}
