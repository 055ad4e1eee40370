// Stand-in for Behavior Designer's Tactical pack (BehaviorDesigner.Runtime.Tactical): the IDamageable
// interface that its attack tasks call on a target.
namespace BehaviorDesigner.Runtime.Tactical
{
    public interface IDamageable
    {
        void Damage(float amount);
        bool IsAlive();
    }
}
