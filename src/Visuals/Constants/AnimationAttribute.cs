/*
 * String constants that name character animation states. ATTACK's value has a numeric suffix,
 * unlike the other names.
 */
namespace Visuals.Constants {
    public class AnimationAttribute {
        public const string DEAD = "death";
        public const string IDLE = "idle";
        public const string TAUNT = "taunt";
        public const string HURT = "hurt";
        public const string ATTACK = "attack1";
        public const string EFFECT = "effect";
    }
}
