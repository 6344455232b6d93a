// Stand-in for the Rewired input plugin (not the plugin): each player's action values are set by the
// start for every frame; a button is down while its value is above zero.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!byId.TryGetValue(playerId, out var player))
                    byId[playerId] = player = new Player();
                return player;
            }

            internal void EndFrame()
            {
                foreach (var player in byId.Values)
                    player.before = new Dictionary<string, float>(player.now);
            }
        }
    }

    public sealed class Player
    {
        internal Dictionary<string, float> now = new Dictionary<string, float>(), before = new Dictionary<string, float>();

        /// <summary>
        /// The start's part: the value an action holds from this frame on.
        /// </summary>
        public void SetAction(string action, float value) => now[action] = value;

        static float Get(Dictionary<string, float> values, string action) => values.TryGetValue(action, out var v) ? v : 0;

        public float GetAxis(string action) => Get(now, action);
        public bool GetButtonDown(string action) => Get(now, action) > 0 && Get(before, action) <= 0;
        public bool GetButtonUp(string action) => Get(now, action) <= 0 && Get(before, action) > 0;
        public bool GetNegativeButton(string action) => Get(now, action) < 0;
    }
}
