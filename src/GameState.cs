/// <summary>
/// Shared static phase record; one value serves the whole game, and preState lets a phase such as
/// Pause return to the phase before it.
/// </summary>
public class GameState
{
    //游戏状态
    public enum State
    {
        Null,               //游戏对象未加载
        Prepare,            //游戏准备
        Play,               //在游戏中
        Crash,              //人死车毁，且无复活机制
        Recover,            //复活等待的过程
        Over,               //正常结束时，死亡
        Pause,              //暂停
        UI,                  //UI界面
        SaveMe,              //申请复活
        Tutorial             //引导中
    };
    static public State state = State.Null;
    static public State preState;
};
