using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// The look of a chest mesh in the carousel: its idle effects, the empty-slot look and its
    /// fade while it turns out of view.
    /// </summary>
    public class TreasureFX : MonoBehaviour
    {
        public GameObject[] Animations = new GameObject[0];
        public GameObject Chest;
        public GameObject EmptySlot;
        public Renderer[] Renderers = new Renderer[0];

        public void DisableAnimtions(bool disable)
        {
            foreach (GameObject animation in Animations)
                animation.SetActive(!disable);
        }

        /// <summary>
        /// An empty slot shows its empty look instead of the chest.
        /// </summary>
        public void EmptyFx(bool empty)
        {
            Chest.SetActive(!empty);
            EmptySlot.SetActive(empty);
        }

        public void SetAlpha(float alpha)
        {
            foreach (Renderer renderer in Renderers)
            {
                Color color = renderer.material.color;
                color.a = alpha;
                renderer.material.color = color;
            }
        }
    }
}
