-- Hand-written fixture rows
INSERT INTO [dbo].[Fixture] ([FixtureId], [Name]) VALUES
-- #mb:record Fixtures --
    (100, 'Service lamp'), -- #mb:100	/fixtures.Fixtures.service
    (101, 'Spare lamp') -- #mb:101	/fixtures.Fixtures.spare
-- #mb:end Fixtures --
