/*
 * Declares a camera that holds the projection state and maps between world, camera and screen
 * coordinates and a depth value. The setters and Zoom, Pan, Rotate and Fit change the projection.
 * The Get and To methods convert points, vectors and lines between the spaces, so drawing and
 * picking code can go from a pixel to a world line and back.
 */
using System.Drawing;
using MoNo.Core;

namespace MoNo.Graphics
{
    public interface ICamera : IBreath
    {
        bool Perspective { get; set; }
        double ViewingAngle { get; set; }
        CodSys3d ViewingPos { get; set; }
        Point2d ViewingCenter { get; set; }
        double ViewingScale { get; set; }
        double FocalDistance { get; }
        Vector3d EyeshotVector { get; }
        Point3d EyePosition { get; }
        double LengthPerPixel { get; }
        Size2i ScreenSize { get; }
        double ViewingDepth { get; }
        Size2d ViewingSize { get; }
        Box3d ViewingVolume { get; }

        Sphere3d WorldSphere { get; }

        void Zoom(double scale);
        void Zoom(double scale, Point2i center);
        void Zoom(Box2i rect);
        void Pan(Vector2i mov);
        void Rotate(Vector3d axis, double rad);
        void Rotate(Line3d axis, double rad);
        void Fit(Box3d box);
        void Fit(Sphere3d sphere);

        /// <summary>
        /// Turns a screen pixel into a Line3d; the uint overload takes a depth as well as the
        /// pixel.
        /// </summary>
        Line3d GetEyeshotLine(Point p);
        Line3d GetEyeshotLine(Point2i p, uint depth);

        double GetViewingScale(double cameraZ);

        double GetLengthPerPixel(double cameraZ);
        /// <summary>
        /// Depth comes in double and uint forms; these convert it to and from a camera Z, which the
        /// OnZ methods, GetViewingScale and GetLengthPerPixel take directly.
        /// </summary>
        double DepthToCameraZ(double depth);
        double DepthToCameraZ(uint depth);
        double CameraToDepth(double cameraZ);
        double WorldToDepth(Point3d p);

        /// <summary>
        /// Screen results are integer pixels unless the 2d or 3d form is used; the out overloads
        /// also return the depth, as double or uint.
        /// </summary>
        Vector2i CameraToScreen(Vector3d v);
        Point2i CameraToScreen(Point3d p);
        Point2i CameraToScreen(Point3d p, out double depth);
        Point2i CameraToScreen(Point3d p, out uint depth);
        Point2d CameraToScreen2d(Point3d p);
        Point3d CameraToScreen3d(Point3d p);

        Vector3d CameraToWorld(Vector3d v);
        Point3d CameraToWorld(Point3d p);
        HmCod3d CameraToWorld(HmCod3d c);

        Point3d ScreenToCamera(Point2i p);
        Point3d ScreenToCamera(Point2i p, uint depth);
        Point3d ScreenToCamera(Point2i p, double depth);
        Vector3d ScreenToCamera(Vector2i v);
        Vector3d ScreenToCamera(Vector2i v, double depth);
        Point3d ScreenToCameraOnZ(Point2i p, double cameraZ);
        Vector3d ScreenToCameraOnZ(Vector2i v, double cameraZ);

        Vector3d ScreenToWorld(Vector2i v);
        Vector3d ScreenToWorld(Vector2i v, double depth);
        Point3d ScreenToWorld(System.Drawing.Point p);
        Point3d ScreenToWorld(Point2i p);
        Point3d ScreenToWorld(Point2i p, uint depth);
        Point3d ScreenToWorld(Point2i p, double depth);
        Point3d ScreenToWorldOnZ(Point2i p, double cameraZ);
        Vector3d ScreenToWorldOnZ(Vector2i v, double cameraZ);

        Vector3d WorldToCamera(Vector3d v);
        Point3d WorldToCamera(Point3d p);
        HmCod3d WorldToCamera(HmCod3d c);
        Vector2i WorldToScreen(Vector3d v);
        Point2i WorldToScreen(Point3d p);
        Point2i WorldToScreen(Point3d p, out double depth);
        Point2i WorldToScreen(Point3d p, out uint depth);
        Point2d WorldToScreen2d(Point3d p);
        Point3d WorldToScreen3d(Point3d p);
    }
}
