/*
 * Drives a single card widget built from cached child UI pieces, showing or hiding each one and
 * filling its sprites from the renderer's per-card sprite arrays. Rebuild re-initialises each
 * cached child against its own game object. Refresh then sets the card face and picks one of two
 * looks. A cardTier of -1 gives the empty-tier look, and any other tier gives the tiered look,
 * with prism, particle, sign, tier art and a star level whose stroke is tinted by the tier colour.
 */
using Ext.Collection.AntiGC;
using Ext.Unity3D;
using UnityEngine;

namespace Quaretra {
    public class IngameCardObject : com.quaretra.project.ngui.NGUIView {
        public readonly static Vector3 DefaultSize = new Vector3(85f, 120f, 1f);
        
        public com.quaretra.project.ngui.UICache Parent;
        public com.quaretra.project.ngui.UICache Prism;
        public com.quaretra.project.ngui.UICache Fill;
        public com.quaretra.project.ngui.UICache Tier;
        public com.quaretra.project.ngui.UICache TierEmpty;
        public com.quaretra.project.ngui.UICache Particle;
        public com.quaretra.project.ngui.UICache Sign;
        public UINumber LevelStroke;
        public UINumber Level;
        public com.quaretra.project.ngui.UICache LevelSignStroke;
        public com.quaretra.project.ngui.UICache LevelSign;
        public Color32[] Colors;

        /// <summary>
        /// Parent and Fill pass true as the second argument and every other child passes false. The
        /// two UINumber fields are not rebuilt here.
        /// </summary>
        public void Rebuild() {
            Parent.Rebuild(Parent.gameObject, true);
            Prism.Rebuild(Prism.gameObject, false);
            Fill.Rebuild(Fill.gameObject, true);
            Tier.Rebuild(Tier.gameObject, false);
            TierEmpty.Rebuild(TierEmpty.gameObject, false);
            Particle.Rebuild(Particle.gameObject, false);
            Sign.Rebuild(Sign.gameObject, false);
            LevelSignStroke.Rebuild(LevelSignStroke.gameObject, false);
            LevelSign.Rebuild(LevelSign.gameObject, false);
        }

        /// <summary>
        /// cardNumber indexes each renderer sprite array that is read, so it must be in range for
        /// all of them. Any cardTier other than -1 indexes Colors, so it must be a valid index
        /// there.
        /// </summary>
        public void Refresh(IngameRenderer renderer, int cardNumber, int cardTier, bool isPrism, bool isSign, int starCount) {
            Fill.sprite.sprite = renderer.CardAtlasSprites[cardNumber];
            Fill.transform.localPosition = Vector3.zero;

            if (-1 != cardTier) {
                Prism.gameObject.SetActive(isPrism);
                Particle.gameObject.SetActive(isPrism);
                Tier.sprite.sprite = renderer.TierAtlasSprites[cardNumber];
                // Resizes the tier widget to suit the sprite just assigned, since tier art can
                // differ in size per card.
                Tier.sprite.MakePixelPerfect();
                Tier.gameObject.SetActive(true);
                TierEmpty.gameObject.SetActive(false);
                if (isSign) {
                    Sign.gameObject.SetActive(true);
                    Sign.sprite.sprite = renderer.SignAtlasSprites[cardNumber];
                }
                else {
                    Sign.gameObject.SetActive(false);
                }

                // The prism sprite is only assigned when the prism is shown. A hidden prism keeps
                // whatever sprite it last had.
                if (isPrism) {
                    Prism.sprite.sprite = renderer.PrismAtlasSprites[cardNumber];
                }

                LevelStroke.gameObjectCache.SetActive(true);
                // The cast wraps a negative count, so -1 would become 4294967295.
                LevelStroke.Value = (uint)starCount;
                Level.gameObjectCache.SetActive(true);
                Level.Value = (uint)starCount;
                LevelSignStroke.gameObject.SetActive(true);
                LevelSign.gameObject.SetActive(true);
                // For example, tier 2 takes Colors[2] for the stroke sign and each stroke digit.
                // The plain Level digits keep their own colour.
                var c = Colors[cardTier];
                LevelSignStroke.sprite.color = c;
                // Only the first ValueLength digit sprites are tinted, and empty slots are
                // skipped.
                for (int i = 0; i < LevelStroke.ValueLength; ++i) {
                    var ii = LevelStroke.NumberSprites[i];
                    if (null == ii)
                        continue;
                    ii.sprite.color = c;
                }
            }
            else {
                // The empty-tier look hides every tier-related part and shows only TierEmpty. The
                // Fill face set above still stays visible.
                Prism.gameObject.SetActive(false);
                Particle.gameObject.SetActive(false);
                Tier.gameObject.SetActive(false);
                TierEmpty.gameObject.SetActive(true);
                Sign.gameObject.SetActive(false);

                LevelStroke.gameObjectCache.SetActive(false);
                Level.gameObjectCache.SetActive(false);
                LevelSignStroke.gameObject.SetActive(false);
                LevelSign.gameObject.SetActive(false);
            }
        }
    }
}
