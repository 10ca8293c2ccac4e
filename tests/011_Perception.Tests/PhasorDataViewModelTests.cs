using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Perception.PhasorData.Model;
using Perception.PhasorData.ViewModel;
using Perception.Serialization;
using Xunit;

namespace Perception.PhasorData.Tests
{
    public class PhasorDataViewModelTests
    {
        /// <summary>
        /// The setup 027's phasor sheet builds: one plot, a voltage group normalised to a fixed value and a
        /// current group, phasors with fixed values and data-source names, overrange on.
        /// </summary>
        private static PhasorDataViewModel CreateSetup()
        {
            var viewModel = new PhasorDataViewModel(new PhasorDisplayData());
            viewModel.Grid.OverrangeEnabled = true;
            var plot = viewModel.AddPlot();
            var voltages = plot.AddGroup();
            voltages.Name = "Voltages";
            voltages.Normalization = PhasorNormalization.Fixed;
            voltages.NormalizationValue = 400;
            var u1 = voltages.AddPhasor();
            u1.AngleSource = "30";
            u1.ValueSource = "230";
            var u2 = voltages.AddPhasor();
            u2.AngleSource = "U2_angle";
            u2.ValueSource = "U2_rms";
            var currents = plot.AddGroup();
            currents.Name = "Currents";
            var i1 = currents.AddPhasor();
            i1.AngleSource = "-60";
            i1.ValueSource = "6";
            return viewModel;
        }

        [Fact]
        public void Setup_AddAndRemove_FollowsTheModel()
        {
            var viewModel = CreateSetup();
            var plot = viewModel.Plots.Single();

            Assert.Equal(new[] { "Voltages", "Currents" }, plot.Groups.Select(g => g.Name));
            Assert.Equal(3, viewModel.Phasors.Count);
            // A number is a fixed value that names the phasor; a name is a data source whose value is
            // calculated later.
            Assert.Equal(new[] { "\"230\"", string.Empty, "\"6\"" }, viewModel.Phasors.Select(p => p.DisplayName));
            Assert.Equal(230, viewModel.Phasors[0].DisplayValue);
            Assert.True(double.IsNaN(viewModel.Phasors[1].DisplayValue));
            Assert.Equal("U2_rms", viewModel.Phasors[1].ValueSource);
            IPhasorGroup voltageModel = viewModel.DataModel.Plots[0].Groups[0];
            Assert.Equal(PhasorNormalization.Fixed, voltageModel.Normalization);
            Assert.Equal(400, voltageModel.NormalizationValue);

            plot.Groups[0].RemovePhasor(plot.Groups[0].Phasors[1]);
            Assert.Single(voltageModel.Phasors);
            plot.RemoveGroup(plot.Groups[1]);
            Assert.Single(viewModel.DataModel.Plots[0].Groups);
            Assert.Single(viewModel.Phasors);
            Assert.True(viewModel.RemovePlot(plot));
            Assert.Empty(viewModel.Plots);
            Assert.Empty(viewModel.DataModel.Plots);
        }

        [Fact]
        public void PhasorValues_NormalisedScaledAndRelativeToTheFirstPhasor()
        {
            var viewModel = CreateSetup();
            var phasors = viewModel.Phasors;

            // Fixed: 230 of 400; Off: 6 of the phasor's own maximum (10); both scaled by 1 / overrange 1.2.
            Assert.Equal(230 / 400.0 / 1.2, phasors[0].Value, 12);
            Assert.Equal(6 / 10.0 / 1.2, phasors[2].Value, 12);
            viewModel.Grid.OverrangeEnabled = false;
            Assert.Equal(230 / 400.0, phasors[0].Value, 12);

            // -60 degrees against the reference at 30 degrees: -90, shown as 270.
            Assert.Equal(-Math.PI / 2, phasors[2].Angle, 12);
            Assert.Equal(270, phasors[2].DisplayAngle, 9);
            Assert.Equal(0, phasors[0].DisplayAngle, 9);
            Assert.Equal("270 °", phasors[2].DisplayAngleLegendString);
            Assert.Equal("6", phasors[2].DisplayValueLegendString);

            // An angle in radians is converted on its own: 1 rad against 30 degrees.
            var live = viewModel.DataModel.Plots[0].Groups[1].Phasors[0];
            live.Units = "rad";
            live.Angle = 1;
            Assert.Equal(1 - Math.PI / 6, phasors[2].Angle, 12);
        }

        [Fact]
        public void Grid_ArcsSpokesAndMarkedMagnitudes()
        {
            var viewModel = CreateSetup();
            var grid = viewModel.Grid;

            grid.NumberOfMagnitudes = 4;
            grid.NumberOfAnglesPerQuadrant = 2;
            grid.Overrange = 1.25;

            Assert.Equal(4, grid.NumberOfMagnitudes);
            Assert.Equal(2, grid.NumberOfAnglesPerQuadrant);
            Assert.Equal(new[] { 60.0, 120.0, 30.0, 150.0 }, grid.Angles.Select(a => Math.Round(a * 180 / Math.PI, 9)));
            var magnitudes = grid.Magnitudes.ToArray();
            Assert.Equal(new[] { 0.2, 0.4, 0.6, 0.8, 1.0 }, magnitudes.Select(m => Math.Round(m.Value, 12)));
            Assert.Equal(
                new[] { MagnitudeGridType.Standard, MagnitudeGridType.Standard, MagnitudeGridType.Standard, MagnitudeGridType.Hundred, MagnitudeGridType.Overrange },
                magnitudes.Select(m => m.MagnitudeType).ToArray());

            grid.OverrangeEnabled = false;
            Assert.Equal(new[] { 0.25, 0.5, 0.75, 1.0 }, grid.Magnitudes.Select(m => m.Value));
            Assert.Equal(MagnitudeGridType.Hundred, grid.Magnitudes.Last().MagnitudeType);
        }

        [Fact]
        public void StoreAndRestoreSettings_RoundTripTheSetup()
        {
            var viewModel = CreateSetup();
            viewModel.RestoreSettings();
            Assert.Equal(3, viewModel.Phasors.Count);

            viewModel.Grid.NumberOfMagnitudes = 3;
            viewModel.StoreSettings();
            var plot = viewModel.Plots[0];
            plot.RemoveGroup(plot.Groups[0]);
            viewModel.Grid.NumberOfMagnitudes = 1;
            viewModel.AddPlot();

            viewModel.RestoreSettings();

            Assert.Single(viewModel.Plots);
            Assert.Equal(new[] { "Voltages", "Currents" }, viewModel.Plots[0].Groups.Select(g => g.Name));
            Assert.Equal(400, viewModel.Plots[0].Groups[0].NormalizationValue);
            Assert.Equal(PhasorNormalization.Fixed, viewModel.Plots[0].Groups[0].Normalization);
            Assert.Equal(new[] { "230", "U2_rms", "6" }, viewModel.Phasors.Select(p => p.ValueSource));
            Assert.Equal(new[] { "30", "U2_angle", "-60" }, viewModel.Phasors.Select(p => p.AngleSource));
            Assert.Equal(270, viewModel.Phasors[2].DisplayAngle, 9);
            Assert.Equal(3, viewModel.Grid.NumberOfMagnitudes);
            Assert.True(viewModel.Grid.OverrangeEnabled);
        }

        [Fact]
        public void LoadWithKeysMissing_FallsBackToDefaults()
        {
            var viewModel = CreateSetup();
            viewModel.Grid.Overrange = 2;
            viewModel.Legend.Position = LegendPosition.BottomRight;
            var stream = new MemoryStream();
            new XmlFormatter().Serialize(stream, viewModel.DataModel);

            // An older save: every stored value is missing, only the objects and their lists remain.
            string[] kept = { "Grid", "Legend", "Plots", "Groups", "Phasors", "_items", "_size", "_version" };
            XDocument document = XDocument.Parse(Encoding.UTF8.GetString(stream.ToArray()));
            document.Descendants("m").Where(m => m.Attribute("n") != null && !kept.Contains((string)m.Attribute("n"))).Remove();
            var loaded = (IPhasorDisplayData)new XmlFormatter().Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(document.ToString())));

            Assert.Equal(1.2, loaded.Grid.OverRange);
            Assert.False(loaded.Grid.OverRangeEnabled);
            Assert.True(loaded.Grid.Visible);
            Assert.Empty(loaded.Grid.Angles);
            Assert.Equal(LegendPosition.TopLeft, loaded.Legend.Position);
            IPhasorGroup group = loaded.Plots.Single().Groups[0];
            Assert.Equal(string.Empty, group.Name);
            Assert.Equal(PhasorNormalization.Off, group.Normalization);
            Assert.Equal(10, group.NormalizationValue);
            IPhasor phasor = group.Phasors[0];
            Assert.Equal(20, phasor.MaxValue);
            Assert.Equal(10, phasor.Value);
            Assert.Equal(0, phasor.Angle);
            Assert.Equal(System.Drawing.Color.Red, phasor.Color);
            Assert.Equal(string.Empty, phasor.ValueSource);
            Assert.False(phasor.FixedValue);
        }

        [Fact]
        public void LiveMirror_TakesCalculatedValuesWithoutTouchingTheSetup()
        {
            var setup = CreateSetup();
            IPhasorDisplayData stored = setup.DataModel;
            var live = new PhasorDisplayDataLive(stored);
            var viewModel = new PhasorDataViewModel(live);
            IPhasor livePhasor = ((IPhasorDisplayData)live).Plots[0].Groups[0].Phasors[1];

            livePhasor.Value = 200;
            livePhasor.Angle = -90;
            livePhasor.MaxValue = 100;
            livePhasor.Name = "renamed";

            IPhasor storedPhasor = stored.Plots[0].Groups[0].Phasors[1];
            Assert.True(double.IsNaN(storedPhasor.Value));
            Assert.True(double.IsNaN(storedPhasor.Angle));
            Assert.Equal(10, storedPhasor.MaxValue);
            Assert.Equal(string.Empty, livePhasor.Name);
            // The group normalises the live value: 200 of 400, scaled by 1 / 1.2; -90 against 30 degrees.
            Assert.Equal(200 / 400.0 / 1.2, viewModel.Phasors[1].Value, 12);
            Assert.Equal(240, viewModel.Phasors[1].DisplayAngle, 9);

            // Grid and legend are the stored ones.
            setup.Grid.OverrangeEnabled = false;
            Assert.False(viewModel.Grid.OverrangeEnabled);
            Assert.Same(stored.Legend, ((IPhasorDisplayData)live).Legend);

            // A phasor added to the setup appears in the mirror.
            setup.Plots[0].Groups[1].AddPhasor();
            Assert.Equal(4, viewModel.Phasors.Count);
        }
    }
}
