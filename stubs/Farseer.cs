// Stand-in for Farseer Physics 2.x (FarseerGames.FarseerPhysics), which no registry serves.
// Written from the game's calls only: axis-aligned rectangle bodies under gravity, forces,
// collision categories and OnCollision handlers. No joints, springs, controllers, polygons
// or rotated collision: the game calls none of them.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;

namespace FarseerGames.FarseerPhysics
{
    /// <summary>
    /// Keeps a simulator's lists of bodies and rectangle geoms, which the factories fill as they
    /// create them. Each Update first turns every body's summed forces and gravity into velocity
    /// and position. It then tests each pair of geoms once by their axis-aligned boxes and asks
    /// both geoms' OnCollision handlers. If all handlers agree, it pushes the bodies apart along
    /// the axis of least overlap. The push is split half each, or goes wholly to the moving body
    /// when the other is static.
    /// </summary>
    [Flags]
    public enum CollisionCategory
    {
        None = 0,
        Cat1 = 1, Cat2 = 1 << 1, Cat3 = 1 << 2, Cat4 = 1 << 3, Cat5 = 1 << 4, Cat6 = 1 << 5, Cat7 = 1 << 6, Cat8 = 1 << 7,
        Cat9 = 1 << 8, Cat10 = 1 << 9, Cat11 = 1 << 10, Cat12 = 1 << 11, Cat13 = 1 << 12, Cat14 = 1 << 13, Cat15 = 1 << 14, Cat16 = 1 << 15,
        Cat17 = 1 << 16, Cat18 = 1 << 17, Cat19 = 1 << 18, Cat20 = 1 << 19, Cat21 = 1 << 20, Cat22 = 1 << 21, Cat23 = 1 << 22, Cat24 = 1 << 23,
        Cat25 = 1 << 24, Cat26 = 1 << 25, Cat27 = 1 << 26, Cat28 = 1 << 27, Cat29 = 1 << 28, Cat30 = 1 << 29, Cat31 = 1 << 30,
        All = 0x7FFFFFFF
    }

    public class PhysicsSimulator
    {
        public Vector2 Gravity;
        public List<Body> BodyList = new List<Body>();
        public List<Geom> GeomList = new List<Geom>();

        public PhysicsSimulator(Vector2 gravity)
        {
            Gravity = gravity;
        }

        public void Add(Body body)
        {
            if (!BodyList.Contains(body)) BodyList.Add(body);
        }

        public void Add(Geom geom)
        {
            if (!GeomList.Contains(geom)) GeomList.Add(geom);
        }

        public void Remove(Body body)
        {
            BodyList.Remove(body);
        }

        public void Remove(Geom geom)
        {
            GeomList.Remove(geom);
        }

        public void Update(float dt)
        {
            foreach (Body body in BodyList.ToArray())
            {
                body.Integrate(Gravity, dt);
            }

            // handlers may add or remove geoms: walk a copy and skip what left the simulator
            Geom[] geoms = GeomList.ToArray();
            for (int i = 0; i < geoms.Length; i++)
            {
                for (int j = i + 1; j < geoms.Length; j++)
                {
                    Collide(geoms[i], geoms[j]);
                }
            }

            foreach (Body body in BodyList)
            {
                body.Moves = !body.IsStatic && body.LinearVelocity.LengthSquared() > 1f;
            }
        }

        private bool InSimulation(Geom geom)
        {
            return geom.CollisionEnabled && GeomList.Contains(geom) && BodyList.Contains(geom.Body);
        }

        private void Collide(Geom a, Geom b)
        {
            if (a.Body.IsStatic && b.Body.IsStatic) return;
            if ((a.CollisionCategories & b.CollidesWith) == CollisionCategory.None &&
                (b.CollisionCategories & a.CollidesWith) == CollisionCategory.None) return;

            AABB boxA = a.AABB, boxB = b.AABB;
            float overlapX = Math.Min(boxA.Max.X, boxB.Max.X) - Math.Max(boxA.Min.X, boxB.Min.X);
            float overlapY = Math.Min(boxA.Max.Y, boxB.Max.Y) - Math.Max(boxA.Min.Y, boxB.Min.Y);
            if (overlapX <= 0 || overlapY <= 0) return;
            if (!InSimulation(a) || !InSimulation(b)) return;

            ContactList contacts = new ContactList();
            bool resolve = a.RaiseCollision(b, contacts);
            resolve &= b.RaiseCollision(a, contacts);
            if (!resolve || !InSimulation(a) || !InSimulation(b)) return;

            // push apart along the shorter axis; normal points from a to b
            Vector2 normal;
            float depth;
            if (overlapX < overlapY)
            {
                normal = new Vector2(b.Body.Position.X >= a.Body.Position.X ? 1 : -1, 0);
                depth = overlapX;
            }
            else
            {
                normal = new Vector2(0, b.Body.Position.Y >= a.Body.Position.Y ? 1 : -1);
                depth = overlapY;
            }

            float shareA = a.Body.IsStatic ? 0 : (b.Body.IsStatic ? 1 : 0.5f);
            float friction = (a.FrictionCoefficient + b.FrictionCoefficient) / 2;
            a.Body.Separate(-normal, depth * shareA, friction);
            b.Body.Separate(normal, depth * (1 - shareA), friction);
        }
    }
}

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public class Body
    {
        public Vector2 LinearVelocity;
        public float Rotation;
        public float AngularVelocity;
        public float Mass;
        public bool IsStatic;
        public bool IgnoreGravity;
        public bool Moves;
        private Vector2 _position;
        private Vector2 _force;

        public Body(float mass)
        {
            Mass = mass;
        }

        /// <summary>the centre of the body</summary>
        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public void ApplyForce(Vector2 force)
        {
            _force += force;
        }

        internal void Integrate(Vector2 gravity, float dt)
        {
            if (!IsStatic)
            {
                LinearVelocity += _force / Mass * dt;
                if (!IgnoreGravity) LinearVelocity += gravity * dt;
                _position += LinearVelocity * dt;
                Rotation += AngularVelocity * dt;
            }
            _force = Vector2.Zero;
        }

        /// <summary>moves the body out of a contact along the direction away from it, stops its motion into the contact and rubs the rest</summary>
        internal void Separate(Vector2 away, float depth, float friction)
        {
            if (IsStatic || depth <= 0) return;
            _position += away * depth;

            float into = -Vector2.Dot(LinearVelocity, away);
            if (into <= 0) return;
            LinearVelocity += away * into;

            Vector2 tangent = new Vector2(-away.Y, away.X);
            float slide = Vector2.Dot(LinearVelocity, tangent);
            float rub = Math.Min(Math.Abs(slide), friction * into);
            LinearVelocity -= tangent * Math.Sign(slide) * rub;
        }
    }
}

namespace FarseerGames.FarseerPhysics.Collisions
{
    public delegate bool CollisionEventHandler(Geom geom1, Geom geom2, ContactList contactList);

    /// <summary>the contacts of a collision; the game's handlers never read them</summary>
    public class ContactList : List<Vector2>
    {
    }

    public class AABB
    {
        public Vector2 Min;
        public Vector2 Max;

        public AABB(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public bool Contains(Vector2 point)
        {
            return point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y;
        }
    }

    public class Geom
    {
        public Body Body;
        public bool CollisionEnabled = true;
        public float FrictionCoefficient = 0.5f;
        public CollisionCategory CollisionCategories = CollisionCategory.Cat1;
        public CollisionCategory CollidesWith = CollisionCategory.All;
        public event CollisionEventHandler OnCollision;
        private Vector2 _size;

        public Geom(Body body, float width, float height)
        {
            Body = body;
            _size = new Vector2(width, height);
        }

        /// <summary>the rectangle the geom covers where its body is now</summary>
        public AABB AABB
        {
            get { return new AABB(Body.Position - _size / 2, Body.Position + _size / 2); }
        }

        /// <summary>calls each handler with this geom first; false from any of them lets the pair pass</summary>
        internal bool RaiseCollision(Geom other, ContactList contacts)
        {
            if (OnCollision == null) return true;
            bool resolve = true;
            foreach (CollisionEventHandler handler in OnCollision.GetInvocationList())
            {
                resolve &= handler(this, other, contacts);
            }
            return resolve;
        }
    }
}

namespace FarseerGames.FarseerPhysics.Factories
{
    public class BodyFactory
    {
        public static readonly BodyFactory Instance = new BodyFactory();

        /// <summary>
        /// Width and height are ignored in this stub, unlike Farseer, where they set the body's
        /// moment of inertia.
        /// </summary>
        public Body CreateRectangleBody(PhysicsSimulator physicsSimulator, float width, float height, float mass)
        {
            Body body = new Body(mass);
            physicsSimulator.Add(body);
            return body;
        }
    }

    public class GeomFactory
    {
        public static readonly GeomFactory Instance = new GeomFactory();

        public Geom CreateRectangleGeom(PhysicsSimulator physicsSimulator, Body body, float width, float height)
        {
            Geom geom = new Geom(body, width, height);
            physicsSimulator.Add(geom);
            return geom;
        }
    }
}
