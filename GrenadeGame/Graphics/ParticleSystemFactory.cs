/*
 * Spawns particle effects from templates and runs them. Templates are kept in the public
 * ParticleSystem list, and Activate clones one into _active, up to maxNumberParticleSystems at a
 * time. AddVelocity and setRotation act on the most recently activated system only. Update
 * advances every active system and drops those whose getIsActive reports false.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrenadeGame.Graphics
{
    class ParticleSystemFactory
    {
        private List<ParticleSystem> _active = new List<ParticleSystem>();
        public List<ParticleSystem> ParticleSystem =
            new List<ParticleSystem>();
        /// <summary>
        /// Once 7 systems are active, Activate ignores further requests until Update or Clear frees
        /// a slot.
        /// </summary>
        private int maxNumberParticleSystems = 7;
        public Vector2 _position;

        public ParticleSystemFactory()
        {
        }
        public ParticleSystemFactory(ParticleSystemFactory pF)
        {
            // Assigns the same template list object, so both factories share and see changes to
            // one set of templates.
            this.ParticleSystem = pF.ParticleSystem;
        }

        public void AddVelocity(Vector2 v)
        {
            // Targets the last entry of _active, which is the system added by the latest
            // successful Activate.
            _active[_active.Count - 1].AddVelocity(v);
        }

        public void setRotation(float r)
        {
            if (_active.Count > 0)
            {
                _active[_active.Count - 1].directionAngle = r;
            }
        }

        /// <summary>
        /// i selects a template from ParticleSystem, and that template is copied so it stays
        /// unchanged for later use.
        /// </summary>
        public void Activate(int i, int life, Vector2 position, ref Random rnd)
        {
            if (_active.Count >= maxNumberParticleSystems)
                return;
            _position = position;
            ParticleSystem expSystem =
                new ParticleSystem(this.ParticleSystem[i]);
            expSystem.Activate(life, position, ref rnd);
            _active.Add(expSystem);
        }

        public void Clear()
        {
            while (_active.Count > 0)
            {
                _active[0].Kill();
                _active.RemoveAt(0);
            }
        }

        public bool IsActive()
        {
            if (_active.Count > 0)
                return true;
            return false;
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (ParticleSystem ps in _active)
                ps.Draw(batch);
        }

        public void Update(GameTime time, Vector2 position)
        {
            _position = position;
            // Removing at i shifts the next system into slot i, so i-- re-examines it on the next
            // pass.
            for (int i = 0; i < _active.Count; i++)
            {
                _active[i].Update(time, position);
                if (!_active[i].getIsActive())
                {
                    _active.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
