/*
 * Names the stages a client goes through, from offline to playing in the world.
 */
namespace Game.Client
{
    public enum ClientPhase
    {
        Offline,            // 未連
        Connecting,         // 連線中
        Authenticating,     // 認證中
        CharacterSelect,    // 選角色
        Entering,           // 進入世界中
        InWorld,            // 遊戲世界
    }
}
