/*
 * Writes a small floor-plan project XML to a fresh temp file, loads it through FloorPlanDataReader
 * and FloorPlanProject.Fetch, then checks the built node tree. The project is fetched before
 * ReadAllTypes runs on the same reader, and the asserts then check the trimmed name, a parsed
 * colour, two levels of nesting and the id the next new node gets.
 */
using System.Drawing;
using Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

[Collection("Configured")]
public class FloorPlanBuilderTests
{
    [Fact]
    public void FloorPlanFileIsReadIntoTheProjectsNodeTree()
    {
        // CreateTempSubdirectory makes a new directory on each call, so the fixed file name cannot
        // clash between runs.
        string file = Path.Combine(Directory.CreateTempSubdirectory("floorplan").FullName, "Tower.xml");
        // Each node sits in a container element of its parent; the archive is no object, so its node has no parent to join.
        File.WriteAllText(file, """
            <FloorPlanProject>
              <Id>1</Id><Name> Tower </Name><NextId>3</NextId>
              <FixtureColor>255,0,0,255</FixtureColor><AssociatedFixtureColor>0,255,0,255</AssociatedFixtureColor>
              <AreaColor>0,0,255,255</AreaColor><AssociatedAreaColor>10,20,30,128</AssociatedAreaColor>
              <HierarchyNodes>
                <HierarchyNode><Id>2</Id><Name>Level 1</Name>
                  <HierarchyNodes><HierarchyNode><Id>3</Id><Name>Suite</Name></HierarchyNode></HierarchyNodes>
                </HierarchyNode>
              </HierarchyNodes>
              <Archive><Id>9</Id><Nodes><HierarchyNode><Id>5</Id><Name>Old</Name></HierarchyNode></Nodes></Archive>
            </FloorPlanProject>
            """);

        var reader = new FloorPlanDataReader(file);
        // With isImportPageWizard true, new nodes are numbered on from the file's NextId: NextId 3
        // makes the next node 4.
        FloorPlanProject project = FloorPlanProject.Fetch(reader, isImportPageWizard: true);
        reader.ReadAllTypes();

        Assert.Equal("Tower", project.Name);
        // The file gives 10,20,30,128 for this colour, yet the expected colour is opaque (alpha
        // 255) with red 10, green 20, blue 30.
        Assert.Equal(Color.FromArgb(255, 10, 20, 30), project.AssociatedAreaColor);
        HierarchyNode level = Assert.Single(project.ChildNodes);
        Assert.Equal("Level 1", level.Name);
        HierarchyNode suite = Assert.Single(level.ChildList);
        Assert.Equal("Suite", suite.Name);
        Assert.True(suite.IsDescendantOf(project));
        // The page-wizard import numbers new nodes on from the file's NextId.
        Assert.Equal(4u, HierarchyNode.Create("Level 2", project).Id);
    }
}
