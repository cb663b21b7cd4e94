using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using FarseerGames.FarseerPhysics.Dynamics;

namespace GrenadeGame.Camera
{
    /// <summary>
    /// The in-level view: pans with the right stick, zooms with the DPad, follows a body, shakes on blasts
    /// and stays inside the level.
    /// </summary>
    public class Camera2D
    {
        private Vector2 _size;
        private Vector2 _position;
        private float _moveRate;
        private float _zoom = 1;
        private float _zoomRate, _minZoom, _maxZoom;
        private Func<InputHelper, bool> _zoomIn, _zoomOut;

        private Vector2 _shake;
        private int _shakeTimer, _shakeStrength;
        private Random _rnd = new Random();

        public Vector2 MinPosition;
        public Vector2 MaxPosition;
        public Body TrackingBody;

        /// <param name="size">the screen size</param>
        /// <param name="position">the world point at the centre of the screen</param>
        /// <param name="moveRate">how far the right stick pans each frame</param>
        /// <param name="trackingBody">a body to follow, or null</param>
        /// <param name="zoomIn">the input that zooms in, or null for DPad up</param>
        /// <param name="zoomOut">the input that zooms out, or null for DPad down</param>
        /// <param name="zoomRate">how much one zoom step changes the zoom</param>
        /// <param name="minZoom">the farthest zoom out</param>
        /// <param name="maxZoom">the closest zoom in</param>
        /// <param name="minPosition">the top left corner of the world the view stays in</param>
        /// <param name="maxPosition">the bottom right corner of the world the view stays in</param>
        public Camera2D(Vector2 size, Vector2 position, float moveRate, Body trackingBody,
            Func<InputHelper, bool> zoomIn, Func<InputHelper, bool> zoomOut,
            float zoomRate, float minZoom, float maxZoom, Vector2 minPosition, Vector2 maxPosition)
        {
            _size = size;
            _position = position;
            _moveRate = moveRate;
            TrackingBody = trackingBody;
            _zoomIn = zoomIn ?? (input => input.IsNewPress(Buttons.DPadUp));
            _zoomOut = zoomOut ?? (input => input.IsNewPress(Buttons.DPadDown));
            _zoomRate = zoomRate;
            _minZoom = minZoom;
            _maxZoom = maxZoom;
            MinPosition = minPosition;
            MaxPosition = maxPosition;
        }

        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public float Zoom
        {
            get { return _zoom; }
            // Every set is clamped to the range from _minZoom to _maxZoom. The field's starting
            // value of 1 is not clamped.
            set { _zoom = MathHelper.Clamp(value, _minZoom, _maxZoom); }
        }

        /// <summary>
        /// Shakes the view for a number of frames, up to strength pixels off.
        /// </summary>
        public void ScreenShake(int frames, int strength)
        {
            _shakeTimer = frames;
            _shakeStrength = strength;
        }

        public void Update(InputHelper input)
        {
            // If both inputs fire in the same frame, zoom in wins.
            if (_zoomIn(input))
                Zoom = _zoom + _zoomRate;
            else if (_zoomOut(input))
                Zoom = _zoom - _zoomRate;

            // While tracking, the body position replaces _position every frame. Stick panning then
            // only offsets the view for that frame.
            if (TrackingBody != null)
                _position = TrackingBody.Position;
            // Dividing by zoom keeps on-screen pan speed steady: at zoom 2, a full stick with
            // moveRate 10 moves 5 world units.
            _position += input.RightStickPosition * _moveRate / _zoom;

            // keep the view inside the world; a world smaller than the view stays centred
            Vector2 half = _size / 2 / _zoom;
            _position.X = (MaxPosition.X - MinPosition.X < half.X * 2) ? (MinPosition.X + MaxPosition.X) / 2 : MathHelper.Clamp(_position.X, MinPosition.X + half.X, MaxPosition.X - half.X);
            _position.Y = (MaxPosition.Y - MinPosition.Y < half.Y * 2) ? (MinPosition.Y + MaxPosition.Y) / 2 : MathHelper.Clamp(_position.Y, MinPosition.Y + half.Y, MaxPosition.Y - half.Y);

            // Reset every frame, so the offset only lasts while the timer counts down.
            _shake = Vector2.Zero;
            if (_shakeTimer > 0)
            {
                _shakeTimer--;
                // Random.Next excludes its upper bound, so the +1 makes the range symmetric:
                // strength 3 gives -3 to 3.
                _shake = new Vector2(_rnd.Next(-_shakeStrength, _shakeStrength + 1), _rnd.Next(-_shakeStrength, _shakeStrength + 1));
            }
        }

        /// <summary>
        /// World to screen.
        /// </summary>
        public Matrix CameraMatrix
        {
            get
            {
                // Order matters: move _position to the origin, scale, then move the origin to the
                // screen centre. The shake is applied before scaling, so at zoom 2 a shake of 3
                // moves the image 6 pixels.
                return Matrix.CreateTranslation(new Vector3(-_position - _shake, 0)) *
                       Matrix.CreateScale(_zoom, _zoom, 1) *
                       Matrix.CreateTranslation(new Vector3(_size / 2, 0));
            }
        }
    }
}
