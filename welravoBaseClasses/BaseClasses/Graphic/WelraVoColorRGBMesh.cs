/*
 * Draws a mesh whose vertex colours come from a one-dimensional colour texture rather than from
 * lighting. Each vertex value is mapped to a texture coordinate along the legend's colour table.
 * Compile rebuilds the texture on every call and recomputes the coordinates only when
 * IsNeedUpdateTextureCoordsBeforeNextDraw is set. SetShader then turns 1D texturing on and
 * lighting off, and Render binds the texture and afterwards restores both flags that SetShader
 * saved.
 */
using telrara.Buses;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using System.Drawing;
using System.Linq;

namespace welravo.BaseClasses.Graphic
{
    public class WelraVoColorRGBMesh : Mesh
    {
        public TextureBase Texture;
        bool storedTexture1D;
        bool storedLighting;
        public bool IsNeedUpdateTextureCoordsBeforeNextDraw = false;
        public double[] Values { get; private set; }
        public WelraVoLegend Legend { get; private set; }

        /// <summary>
        /// Values must hold one entry per vertex, in vertex order, because each becomes that
        /// vertex's texture coordinate.
        /// </summary>
        public WelraVoColorRGBMesh(Mesh mesh, WelraVoLegend legend, double[] values) :base(mesh)
        {            
            Legend = legend;
            Values = values;
            IsNeedUpdateTextureCoordsBeforeNextDraw = true;
            Selectable = false;
        }

        public void UpdateLegend(WelraVoLegend legend)
        {
            Legend = legend;
        }

        void CreateTexture1D(RenderContextBase renderContext)
        {
            // Example: with the default 90, the percentage is 0.9 and alpha is 255 - (int)229.5 =
            // 26.
            var transparencyPercentage = ConfigBus.getParameter("SparseArrayTransparency",90D)/100;
            int alpha = 255 - (int)(255 * transparencyPercentage);

            // A smooth legend blends between neighbouring colours; otherwise each coordinate takes
            // the nearest single colour.
            var texFilteringType = Legend.IsSmooth ? textureFilteringFunctionType.Linear : textureFilteringFunctionType.Nearest;

            Texture?.Dispose();
            Texture = renderContext.CreateTexture1D(Legend.GetDrawingColorTable(alpha), texFilteringType, texFilteringType);
        }

        void UpdateTextureCoords()
        {
            var ranges = Legend.LegendRanges;
            var maxRangeLevel = ranges.Last().MaxLevel;
            var rangesCount = ranges.Count;
            var converter = Legend.ValueConverter ?? (v => v);

            TextureCoords = Values.Select(v=>
            {
                double val = converter(v);
                // Non-negative values are divided by the last range's MaxLevel. Negative ones are
                // measured back from it in steps of the range count. Example with no converter,
                // MaxLevel -5 and eight ranges: value -9 gives 1 - (-5 - -9)/8 = 0.5.
                double t = val >= 0D ? val / maxRangeLevel : 1D - (maxRangeLevel - val) / rangesCount;
                return new PointF((float)t, 0);

            }).ToArray();
        }

        public override void Compile(CompileParams data)
        {
            // The texture is rebuilt on every compile, so changes to the legend colours or the
            // transparency setting appear without setting the flag.
            CreateTexture1D(data.RenderContext);

            if (IsNeedUpdateTextureCoordsBeforeNextDraw)
            {            
                UpdateTextureCoords();
                IsNeedUpdateTextureCoordsBeforeNextDraw = false;
            }

            base.Compile(data);
        }

        protected override void SetShader(DrawParams data)
        {
            if (data.ShaderParams != null)
            {
                // The current flags are kept in fields so that Render can put them back after
                // drawing this mesh.
                storedTexture1D = data.ShaderParams.Texture1D;
                data.ShaderParams.Texture1D = true;
                storedLighting = data.ShaderParams.Lighting;
                data.ShaderParams.Lighting = false;
            }

            base.SetShader(data);
        }        

        protected override void Render(RenderParams data)
        {
            // The texture is bound only when shader parameters exist, matching the condition under
            // which SetShader changed the flags.
            if (data.ShaderParams != null)
                data.RenderContext.SetTexture(Texture);

            base.Render(data);

            if (data.ShaderParams != null)
            {
                data.RenderContext.CloseTexture();
                data.ShaderParams.Texture1D = storedTexture1D;
                data.ShaderParams.Lighting = storedLighting;
            }
        }
    }
}
