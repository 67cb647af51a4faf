-- Sample rows standing for the production server list and kid user names, for the start command
-- only (scripts/start.sh loads them into both databases; the tests make their own rows).
DELETE FROM pb_masterserverlist2024;
INSERT INTO pb_masterserverlist2024 (Production, IPAddress, ActiveUsers, CPUStatus, Country, ServerName, `Long`, Lati) VALUES
    (1, '127.0.0.1', 42, 35, 'DE', 'S1', 13, 52),
    (1, '127.0.0.1', 7, 60, 'US', 'S2', -77, 38),
    (1, '127.0.0.1', 7, 20, 'JP', 'S3', 139, 35),
    (0, '127.0.0.1', 0, 0, 'FR', 'S4', 2, 48),
    (1, '127.0.0.1', 120, 80, 'GB', 'S5', 0, 51);

DELETE FROM mastercustomerall2024;
INSERT INTO mastercustomerall2024 (UserName) VALUES ('kid_one'), ('kid_two');
