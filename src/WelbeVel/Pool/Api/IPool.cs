/*
 * Takes items back into a pool; IPoolableItem.SetAutomaticState receives the pool as this.
 */
namespace WelbeVel.Pool.Api
{
    public interface IPool
    {
        void Push(IPoolableItem item);
    }
}
