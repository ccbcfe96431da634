using Xunit;
namespace tests.ftps { public class Smoke { [Fact] public void Runs() { Assert.True(true); } } }
