using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

public class ScheduleDateTextTests : IClassFixture<ConfiguredFolder>
{
    // The time clock and DALI date lists show a schedule's dates as CustomDate.ToLongDateString's text
    // (047's CustomDateListToStringConverter); RemoveDate parses the text it is handed back into the date.
    [Fact]
    public void AListedDateTextParsesBackToTheDateRemoveDateRemoves()
    {
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        CustomDate dated = CustomDate.FromDateTime(new DateTime(2022, 3, 1));
        CustomDate recurring = CustomDate.FromDateTime(new DateTime(2022, 7, 4));
        recurring.ToRecurring();

        List<string> texts = CustomDate.ToLongDateString(new List<CustomDate> { dated, recurring });

        Assert.Equal(2, texts.Count);
        Assert.Equal(dated, CustomDate.FromDateTime(DateTimeHelper.ParseString(texts.Single(text => text.Contains("2022")))));
        CustomDate recurringBack = CustomDate.FromDateTime(DateTimeHelper.ParseString(texts.Single(text => !text.Contains("2022"))));
        recurringBack.ToRecurring();
        Assert.Equal(recurring, recurringBack);
        Assert.Null(DateTimeHelper.ParseString("not a date"));
    }
}
