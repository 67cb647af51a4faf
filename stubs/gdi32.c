/*
 * Stand-in for Windows' gdi32.dll under Mono: only the two calls that ProgressbarForm makes,
 * CreateRoundRectRgn and DeleteObject. Mono's System.Drawing is built on libgdiplus, and its
 * Region.FromHrgn copies a libgdiplus region, so the "region handle" made here is such a region:
 * a rectangle with elliptic corners, as gdi32 makes it. Mapped in for Mono only by the dllmap in
 * Brivevia/App.config; built by Brivevia/Brivevia.csproj with gcc.
 */
typedef void GpPath;
typedef void GpRegion;

extern int GdipCreatePath(int fillMode, GpPath **path);
extern int GdipAddPathArcI(GpPath *path, int x, int y, int width, int height, float startAngle, float sweepAngle);
extern int GdipClosePathFigure(GpPath *path);
extern int GdipCreateRegionPath(GpPath *path, GpRegion **region);
extern int GdipDeletePath(GpPath *path);
extern int GdipDeleteRegion(GpRegion *region);

void *CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse)
{
    GpPath *path = 0;
    GpRegion *region = 0;
    int w = widthEllipse, h = heightEllipse;

    if (GdipCreatePath(0, &path) != 0)
        return 0;
    GdipAddPathArcI(path, left, top, w, h, 180.0f, 90.0f);
    GdipAddPathArcI(path, right - w, top, w, h, 270.0f, 90.0f);
    GdipAddPathArcI(path, right - w, bottom - h, w, h, 0.0f, 90.0f);
    GdipAddPathArcI(path, left, bottom - h, w, h, 90.0f, 90.0f);
    GdipClosePathFigure(path);
    if (GdipCreateRegionPath(path, &region) != 0)
        region = 0;
    GdipDeletePath(path);
    return region;
}

int DeleteObject(void *hObject)
{
    return hObject != 0 && GdipDeleteRegion(hObject) == 0;
}
