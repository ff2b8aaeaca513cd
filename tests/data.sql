-- Rows of the tests, loaded after db/psa.sql.
INSERT INTO misc VALUES ('version', '12.0.18'), ('outgoing_messages_mbox_limit', '25'),
    ('outgoing_messages_enable', 'true'), ('admin_email', 'admin@example.test');

INSERT INTO clients VALUES (1, 'admin', 'admin', NULL, 'the admin'), (2, 'res1', 'reseller', 1, 'reseller one'),
    (3, 'cli1', 'client', 2, 'client one'), (4, 'cli2', 'client', 2, 'client two'), (5, 'cli3', 'client', 1, 'direct client');

INSERT INTO domains VALUES
    (1, 'example.test', 5, 0, 'main webspace', 'admin note', NULL),
    (2, 'shop.example.test', 5, 1, 'shop site', NULL, NULL),
    (3, 'blog.example.test', 5, 1, 'blog site', NULL, NULL),
    (4, 'res.test', 2, 0, NULL, NULL, 'own domain'),
    (5, 'one.test', 3, 0, NULL, NULL, 'domain of cli1'),
    (6, 'two.test', 4, 0, NULL, NULL, 'domain of cli2');

INSERT INTO sys_users VALUES (1, 'ws_user', 'c2VjcmV0', 'encrypted'), (2, 'shop_user', 'plain', 'plain'),
    (3, 'blog_user', 'plain', 'plain');
INSERT INTO hosting VALUES (1, 1, 'true'), (2, 2, 'false'), (3, 3, 'false');

INSERT INTO RestrictedDomains VALUES ('bad.test'), ('worse.test');

INSERT INTO Parameters VALUES (10, 'outgoing_messages_domain_limit', '200'), (10, 'other', 'x'),
    (11, 'outgoing_messages_domain_limit', '20'), (20, 'server_version', '10.11'), (20, 'admin_login', 'dba');
INSERT INTO DatabaseServers VALUES (1, 20), (2, NULL);
INSERT INTO DomainServices VALUES (1, 10), (2, 11);

INSERT INTO mail VALUES (1, 'info', 1, 'info box', 1), (2, 'sales', 1, 'sales box', 2), (3, 'news', 2, 'shop news', NULL);
INSERT INTO mn_param VALUES (1, 'outgoing_messages_mbox_limit', '50'), (1, 'quota', '100');
INSERT INTO smb_users VALUES (1, 'uuid-info', 'info@example.test', 'info@example.test', 0),
    (2, 'uuid-sales', 'sales', 'sales@example.test', 0);

INSERT INTO data_bases VALUES (1, 'db_one', 1), (2, 'db_two', 1);
INSERT INTO db_users VALUES (1, 'u_one', 1, 1), (2, 'u_two', 2, 1), (3, 'u_free', 0, 1), (4, 'u_bad', 2, 1);
INSERT INTO DatabaseUserRemoteAccessRules VALUES (1, 'allow', '192.0.2.10', '255.255.255.0'),
    (3, 'deny', '198.51.100.7', '255.255.255.255'), (4, 'bogus', '203.0.113.1', '255.255.255.0');

INSERT INTO embedded_data VALUES ('server', '0', '<data><note>server data</note></data>'),
    ('domain', '1', '<data><database-users>
        <user id="1"><acl><host>localhost</host><host>%.example.test</host></acl></user>
        <user id="3"><acl><host>db.example.test</host></acl></user>
        <user id="7"><acl><host>app.example.test</host></acl></user>
        <user id="8"><acl><host>shop-app.example.test</host></acl></user>
    </database-users></data>');

INSERT INTO sapp_instances VALUES
    (1, 1, '<sapp-installed><name>wordpress</name><aps-resource-id>res-1</aps-resource-id><database id="5" name="wp_db"><dbuser id="7" name="wp_user"/></database></sapp-installed>'),
    (2, 2, '<sapp-installed><name>shop</name><database id="6" name="shop_db"><dbuser id="8" name="shop_user"/></database></sapp-installed>'),
    (3, 3, '<sapp-installed><name>unlinked</name><aps-resource-id>res-2</aps-resource-id></sapp-installed>');
INSERT INTO smb_apsInstances VALUES (1, 'res-1');

INSERT INTO Subscriptions VALUES (1, 1, 'domain');
INSERT INTO WordpressInstances VALUES (1, 1, '/httpdocs/aps', 0, 1), (2, 1, '/httpdocs/unbound', 0, NULL),
    (3, 1, '/httpdocs/main', 1, NULL), (4, 1, '/shop/wp', 0, NULL);
INSERT INTO WordpressInstancesDomains VALUES (3, 1), (4, 2);
INSERT INTO WordpressInstanceProperties VALUES (1, 'version', '6.1'), (2, 'version', '6.2'), (3, 'version', '6.3'),
    (4, 'version', '6.4');

INSERT INTO DynamicIpSecurity VALUES (2, 1, 100, 0, 50, 10);
