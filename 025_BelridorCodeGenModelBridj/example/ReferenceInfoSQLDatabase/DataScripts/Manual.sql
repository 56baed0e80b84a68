-- Hand-written color rows
INSERT INTO [dbo].[Color] ([ColorId], [Name], [Kelvin]) VALUES
-- #mb:record Colors --
    (1, 'Black', 0)
-- #mb:end Colors --
