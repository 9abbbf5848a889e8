// Stands in for the native graphics engine's scene, the one a control shows. It draws nothing, so it keeps no
// background; the members nothing calls are there because IScene has them, and throw.
using System;
using Melmedex.UI.Graphics;

namespace GraphicsEngine
{
    public class Scene : IScene
    {
        public void SetBackground(Color p_color) {}

        public HandleT Handle() { throw new NotSupportedException(); }
        public bool Delete(INode p_handle) { throw new NotSupportedException(); }
        public void Dispose() { throw new NotSupportedException(); }
        public IImage CreateImage() { throw new NotSupportedException(); }
        public ITeapot CreateTeapot() { throw new NotSupportedException(); }
        public IShadowPlane CreateShadowPlane() { throw new NotSupportedException(); }
        public ITriad CreateTriad() { throw new NotSupportedException(); }
        public IChartPie CreatePieChart() { throw new NotSupportedException(); }
        public IChartXY CreateChartXY() { throw new NotSupportedException(); }
        public IChartXYZ CreateChartXYZ() { throw new NotSupportedException(); }
        public IChartMultiAxis CreateChartSpider() { throw new NotSupportedException(); }
        public IChartMultiAxis CreateChartPCP() { throw new NotSupportedException(); }
        public ICorrelationMatrix CreateCorrelationMatrix() { throw new NotSupportedException(); }
        public ILegend CreateLegend() { throw new NotSupportedException(); }
        public bool SetViewpoint(Viewpoint p_viepoint) { throw new NotSupportedException(); }
        public bool SetModelView(string p_modelView) { throw new NotSupportedException(); }
        public void SetController(ISceneController p_controller) { throw new NotSupportedException(); }
        public void SetNumberFormat(char p_decimalSep, int p_sigFigures) { throw new NotSupportedException(); }
    }
}
