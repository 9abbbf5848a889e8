/*
 * Checks the core data layer without a UI. Entity properties are typed by member specs that
 * convert and validate values, so a refused value leaves the old one in place. Quantities convert
 * between units, and expressions resolve names published in a shared scope. A DataObject added to
 * a container is the object that binding through its reference returns. References are tied to
 * their container's lifetime.
 */
using Melmedex.Core;
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Expressions;
using Melmedex.Core.Units;
using System.Linq;
using Xunit;

namespace Melmedex.Tests
{
    public class CoreDataTests
    {
        /// <summary>
        /// Registers a Bolt type on the given model, with Count as an int from 1 to 10 defaulting
        /// to 1 and Length as a Length quantity. Adds one Bolt, Bolt 1, to a new Design container
        /// named Design 1 and returns its reference.
        /// </summary>
        static DataReference NewBolt(ProjectDataModel model)
        {
            var type = new DataEntitySpec("Bolt");
            type.AddMember("Count", new IntegerSpec<int> { Min = 1, Max = 10, Default = 1 });
            type.AddMember("Length", new QuantitySpec { QuantityName = "Length" });
            model.RegisterType(type);
            return model.AddEntity(model.AddContainer("Design", "Design 1"), "Bolt", "Bolt 1");
        }

        [Fact]
        public void EntityPropertyIsSetThroughItsValidatingSpec()
        {
            var kernel = new Kernel();
            ProjectDataModel model = kernel.Project.DataModel;
            DataReference bolt = NewBolt(model);

            // The string 4 is converted by the Count spec and stored as the int 4.
            SetEntityPropertyCommand.InvokeAndWait(kernel.RootCommandContext, bolt, "Count", "4");
            Assert.Equal(4, model.GetProperty(bolt, "Count"));
            // 42 is above Max 10, so the command fails and carries the spec's ValidationException
            // as its inner exception.
            var refused = Assert.Throws<CommandFailedException>(() => SetEntityPropertyCommand.InvokeAndWait(kernel.RootCommandContext, bolt, "Count", "42"));
            Assert.IsType<ValidationException>(refused.InnerException);
            // The refused value leaves the earlier 4 in place.
            Assert.Equal(4, model.GetProperty(bolt, "Count"));

            var sandbox = new StateSandbox();
            sandbox.AddEntity(bolt);
            // 3 s is a time, not a length, so the sandbox holds the text but reports the Length
            // property as invalid.
            sandbox.SetEntityProperty(bolt, "Length", "3 s");
            Assert.False(sandbox.IsEntityPropertyValid(null, bolt, "Length"));
        }

        [Fact]
        public void QuantityConvertsBetweenUnits()
        {
            // 2.5 in times 25.4 mm per inch is 63.5 mm, compared to 9 decimal places.
            Assert.Equal(63.5, new Quantity(2.5, "in").ConvertUnit("mm").Value, 9);
            // 100 times 9/5 plus 32 gives 212.
            Assert.Equal(212.0, UnitsManager.ConvertUnit(100, "C", "F"), 9);
            // 1 kN is 1000 N, which is 1000 kg*m/s^2 in base units.
            Assert.Equal(1000.0, new Quantity("1 kN").ConvertUnit("kg*m/s^2").Value, 9);
            // Metres and seconds have different dimensions, so conversion throws.
            Assert.Throws<UnitsManagerException>(() => new Quantity(1, "m").ConvertUnit("s"));
        }

        [Fact]
        public void ExpressionIsEvaluatedOverNamedExpressions()
        {
            var scope = new ExpressionScope();
            var width = new ExpressionCore(new QuantitySpec { QuantityName = "Length" }, scope) { ExpressionOrAssignment = "Width = 20 mm" };
            // Applying the assignment publishes Width in the shared scope, where the next
            // expression finds it.
            width.ApplyNamedExpression(null);

            var length = new ExpressionCore(new QuantitySpec { QuantityName = "Length" }, scope) { ExpressionOrAssignment = "2 * Width + 1 cm" };
            Assert.False(length.HasError);
            var value = (Quantity)length.Value;
            Assert.Equal("mm", value.Unit);
            // 2 * 20 mm + 1 cm is 40 mm + 10 mm, which gives 50 in the unit mm.
            Assert.Equal(50.0, value.Value, 9);

            // Width * Width is an area, which a Length spec refuses, though it parses.
            length.ExpressionOrAssignment = "Width * Width";
            Assert.True(length.HasError);
            Assert.False(length.IsSyntaxError);
            length.ExpressionOrAssignment = "2 *";
            Assert.True(length.IsSyntaxError);
        }

        /// <summary>
        /// A DataObject that also implements IListSource with an empty list, so binding by that
        /// interface can be checked against the exact instance.
        /// </summary>
        class TableObject : DataObject, System.ComponentModel.IListSource
        {
            public TableObject() : base(new DataEntitySpec("Table"), "Table 1") { }
            public bool ContainsListCollection => false;
            public System.Collections.IList GetList() => new int[0];
        }

        [Fact]
        public void DataObjectAddedToAContainerIsWhatItsEntityBindsTo()
        {
            var kernel = new Kernel();
            var table = new TableObject();
            DataReference entity = new DataObjectContainer(kernel.Project.DataModel.AddContainer("Design", "Design 1")).AddDataObject(table);
            Assert.True(kernel.Project.Implements<System.ComponentModel.IListSource>(entity));
            Assert.Same(table, kernel.Project.Bind<System.ComponentModel.IListSource>(entity));
            // TryBind gives null for an interface the bound object lacks.
            Assert.Null(kernel.Project.TryBind<System.IDisposable>(entity));
        }

        [Fact]
        public void DataReferenceLeadsToItsContainer()
        {
            var model = new ProjectDataModel();
            DataReference bolt = NewBolt(model);
            DataContainerReference design = model.GetContainersByType("Design").Single();
            Assert.Equal(design, bolt.Container);
            Assert.Contains(bolt, model.GetAllDataReferences(bolt.Container));
            Assert.True(bolt.IsAlive);

            // Removing the container ends every reference in it, so the bolt is no longer alive.
            model.RemoveContainer(bolt.Container);
            Assert.False(bolt.IsAlive);
        }
    }
}
